// Stand-in for Unity's UnityWebRequest (UnityEngine.Networking): completes when sent (file:// read, other hosts fail unless UrlLoader.Handler answers).
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";

        public UnityWebRequest()
        {
        }

        public UnityWebRequest(string url) : this(url, kHttpVerbGET)
        {
        }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public string url { get; set; }
        public string method { get; set; } = kHttpVerbGET;
        public DownloadHandler downloadHandler { get; set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public long responseCode { get; private set; }
        public ulong downloadedBytes { get; private set; }

        public bool isError
        {
            get { return error != null; }
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbGET) { downloadHandler = new DownloadHandlerBuffer() };
        }

        /// <summary>
        /// Headers are dropped here, whereas Unity sends them with the request.
        /// </summary>
        public void SetRequestHeader(string name, string value)
        {
        }

        public UnityWebRequestAsyncOperation Send()
        {
            return SendWebRequest();
        }

        /// <summary>
        /// Fetches at once and returns an operation already done, whereas Unity returns one still
        /// running that finishes over later frames.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            UrlLoader.Fetch(url, out byte[] data, out string err, out long code);
            error = err;
            responseCode = code;
            if (data != null)
            {
                if (downloadHandler == null)
                    downloadHandler = new DownloadHandlerBuffer();
                downloadHandler._data = data;
                downloadedBytes = (ulong)data.Length;
            }
            isDone = true;
            UnityWebRequestAsyncOperation op = new UnityWebRequestAsyncOperation { webRequest = this };
            op.Complete();
            return op;
        }

        public void Abort()
        {
            if (!isDone)
                error = "Request aborted";
            isDone = true;
        }

        public void Dispose()
        {
        }
    }
}
