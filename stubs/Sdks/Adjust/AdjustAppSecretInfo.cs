// Stand-in for the Adjust SDK's app secret (com.adjust.sdk): the secret id and its four parts.
namespace com.adjust.sdk
{
    public class AdjustAppSecretInfo
    {
        public AdjustAppSecretInfo(long secretId, long info1, long info2, long info3, long info4)
        {
            SecretId = secretId;
            Info1 = info1;
            Info2 = info2;
            Info3 = info3;
            Info4 = info4;
        }

        public long SecretId { get; private set; }
        public long Info1 { get; private set; }
        public long Info2 { get; private set; }
        public long Info3 { get; private set; }
        public long Info4 { get; private set; }
    }
}
