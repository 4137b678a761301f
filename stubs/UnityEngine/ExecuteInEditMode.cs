// Stand-in for Unity's ExecuteInEditMode (UnityEngine): an editor/serialization marker with no effect here.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}
