// Stand-in for the Adjust SDK's app secret (com.adjust.sdk): the secret id and its four parts, which the stand-in drops.
namespace com.adjust.sdk
{
    public class AdjustAppSecretInfo
    {
        public AdjustAppSecretInfo(long secretId, long info1, long info2, long info3, long info4)
        {
        }
    }
}
