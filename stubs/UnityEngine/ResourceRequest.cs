// Stand-in for Unity's ResourceRequest (UnityEngine): the result of Resources.LoadAsync.
namespace UnityEngine
{
    public class ResourceRequest : AsyncOperation
    {
        private Object _asset;

        internal ResourceRequest(Object asset)
        {
            _asset = asset;
            SetDone();
        }
    }
}
