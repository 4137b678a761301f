// Part of the Unity stand-in (UnityEngine): what WWW and UnityWebRequest fetch. file:// URLs are read for real, an
// http:// URL on this machine (loopback) is requested for real (a POST with its data and headers); any other host
// fails as on a device offline, unless the host (stubs/Player --server, tests) has set Handler.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;

namespace UnityEngine
{
    public static class UrlLoader
    {
        // Answers a request in-process (the game-server stand-in); a responseCode of 0 leaves it offline.
        public delegate byte[] RequestHandler(string url, byte[] postData, Dictionary<string, string> headers, Dictionary<string, string> responseHeaders, out long responseCode);

        public static RequestHandler Handler;

        internal static void Fetch(string url, out byte[] data, out string error, out long responseCode)
        {
            Fetch(url, null, null, null, out data, out error, out responseCode);
        }

        internal static void Fetch(string url, byte[] postData, Dictionary<string, string> headers, Dictionary<string, string> responseHeaders, out byte[] data, out string error, out long responseCode)
        {
            data = null;
            error = null;
            responseCode = 0;
            if (string.IsNullOrEmpty(url))
            {
                error = "Empty URL";
                return;
            }
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                string path = Uri.UnescapeDataString(url.Substring("file://".Length));
                if (File.Exists(path))
                {
                    data = File.ReadAllBytes(path);
                    responseCode = 200;
                }
                else
                {
                    error = "Couldn't open file " + path;
                }
                return;
            }
            if (Uri.TryCreate(url, UriKind.Absolute, out Uri uri) && uri.Scheme == Uri.UriSchemeHttp && uri.IsLoopback)
            {
                // Unity sends a request asynchronously and it finishes over later frames; this
                // stub blocks here until the loopback server replies.
                using (HttpClient client = new HttpClient())
                using (HttpRequestMessage request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, uri))
                {
                    if (postData != null)
                        request.Content = new ByteArrayContent(postData);
                    if (headers != null)
                        foreach (KeyValuePair<string, string> h in headers)
                            if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
                                request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    try
                    {
                        HttpResponseMessage response = client.Send(request);
                        responseCode = (long)response.StatusCode;
                        data = response.Content.ReadAsByteArrayAsync().Result;
                        if (!response.IsSuccessStatusCode)
                            error = responseCode + " " + response.ReasonPhrase;
                    }
                    catch (HttpRequestException e)
                    {
                        error = e.Message;
                    }
                }
                return;
            }
            if (File.Exists(url))
            {
                data = File.ReadAllBytes(url);
                responseCode = 200;
                return;
            }
            if (Handler != null)
            {
                data = Handler(url, postData, headers, responseHeaders ?? new Dictionary<string, string>(), out responseCode);
                // UnityWebRequest keeps the body of an error response; here a Handler answer of
                // 400 or more drops it, while the loopback branch above keeps it.
                if (responseCode >= 400)
                {
                    error = responseCode + " " + url;
                    data = null;
                }
                if (responseCode != 0)
                    return;
            }
            error = "Cannot resolve destination host";
        }
    }
}
