// Stand-in for Unity's DownloadHandler (UnityEngine.Networking): the received body.
using System;
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] _data;

        public byte[] data
        {
            get { return _data; }
        }

        public string text
        {
            get { return _data != null ? Encoding.UTF8.GetString(_data) : null; }
        }

        /// <summary>
        /// Empty here, whereas Unity frees the handler's native memory.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
