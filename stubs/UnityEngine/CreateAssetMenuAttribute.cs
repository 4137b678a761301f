// Stand-in for Unity's CreateAssetMenuAttribute (UnityEngine): an editor/serialization marker with no effect here.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
    }
}
