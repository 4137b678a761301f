// Stand-in for Unity's UnityException (UnityEngine).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's, no constructor here takes an inner exception.
    /// </summary>
    public class UnityException : Exception
    {
        public UnityException()
        {
        }

        public UnityException(string message) : base(message)
        {
        }
    }
}
