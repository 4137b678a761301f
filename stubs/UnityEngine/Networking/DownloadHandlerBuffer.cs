// Stand-in for Unity's DownloadHandlerBuffer (UnityEngine.Networking).
namespace UnityEngine.Networking
{
    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }
}
