// Stand-in for Unity's UnityWebRequestAsyncOperation (UnityEngine.Networking).
namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }

        internal void Complete()
        {
            SetDone();
        }
    }
}
