// Stand-in for the Adjust SDK's Adjust component (com.adjust.sdk): analytics that accept and drop; no advertising id.
using UnityEngine;

namespace com.adjust.sdk
{
    public class Adjust : MonoBehaviour
    {
        public bool startManually;
        public string appToken;
        public AdjustEnvironment environment;
        public AdjustLogLevel logLevel;
        public AdjustAppSecretInfo adjustAppSecretInfo;

        public virtual void Awake()
        {
        }

        public static void trackEvent(AdjustEvent adjustEvent)
        {
        }

        public static string getAdid()
        {
            return null;
        }
    }
}
