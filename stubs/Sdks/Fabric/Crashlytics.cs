// Stand-in for Fabric's Crashlytics (Fabric.Crashlytics): crash reports are accepted and dropped.
namespace Fabric.Crashlytics
{
    public static class Crashlytics
    {
        public static void Crash()
        {
        }

        public static void ThrowNonFatal()
        {
        }
    }
}
