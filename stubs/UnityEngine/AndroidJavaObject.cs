// Stand-in for Unity's AndroidJavaObject (UnityEngine): there is no Java VM here.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args)
        {
            throw new NotImplementedException();
        }

        public void Call(string methodName, params object[] args)
        {
            throw new NotImplementedException();
        }

        public T Call<T>(string methodName, params object[] args)
        {
            throw new NotImplementedException();
        }

        public void CallStatic(string methodName, params object[] args)
        {
            throw new NotImplementedException();
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            throw new NotImplementedException();
        }

        public void Dispose()
        {
        }
    }
}
