// Stand-in for Unity's SystemInfo (UnityEngine): a fixed description of the device, an Android phone.
namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceModel { get; set; } = "StandIn";
        public static string deviceUniqueIdentifier { get; set; } = "00000000-0000-0000-0000-000000000000";
        public static string operatingSystem { get; set; } = "Android OS 8.0.0 / API-26";
        public static int systemMemorySize { get; set; } = 2048;
        public static int graphicsMemorySize { get; set; } = 512;

        public static bool SupportsTextureFormat(TextureFormat format)
        {
            return true;
        }
    }
}
