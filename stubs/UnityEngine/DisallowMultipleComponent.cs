// Stand-in for Unity's DisallowMultipleComponent (UnityEngine): an editor/serialization marker with no effect here.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DisallowMultipleComponent : Attribute
    {
    }
}
