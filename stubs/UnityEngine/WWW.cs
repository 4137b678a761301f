// Stand-in for Unity's WWW (UnityEngine): a download that completes at once (file:// read, other hosts fail unless UrlLoader.Handler answers).
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly byte[] _bytes;

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, byte[] postData) : this(url, postData, null)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            responseHeaders = new Dictionary<string, string>();
            UrlLoader.Fetch(url, postData, headers, responseHeaders, out _bytes, out string err, out long code);
            error = err;
        }

        public string url { get; private set; }
        public string error { get; private set; }
        /// <summary>
        /// Done once the constructor returns; Unity's WWW finishes over later frames.
        /// </summary>
        public bool isDone { get { return true; } }
        public Dictionary<string, string> responseHeaders { get; private set; }

        public byte[] bytes
        {
            get { return _bytes ?? new byte[0]; }
        }

        public string text
        {
            get { return _bytes != null ? Encoding.UTF8.GetString(_bytes) : ""; }
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        public static string EscapeURL(string s)
        {
            // Unity's EscapeURL writes a space as '+', where this gives %20.
            return Uri.EscapeDataString(s);
        }

        public void Dispose()
        {
        }
    }
}
