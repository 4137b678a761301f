// Part of the Unity stand-in (UnityEngine): what WWW and UnityWebRequest fetch. file:// URLs are read for real;
// any other host fails as on a device offline.
using System;
using System.IO;

namespace UnityEngine
{
    internal static class UrlLoader
    {
        public static void Fetch(string url, out byte[] data, out string error, out long responseCode)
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
            if (File.Exists(url))
            {
                data = File.ReadAllBytes(url);
                responseCode = 200;
                return;
            }
            error = "Cannot resolve destination host";
        }
    }
}
