// Stand-in for the Facebook SDK's AccessToken (Facebook.Unity): the session's token; there is none.
namespace Facebook.Unity
{
    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; private set; }

        public string UserId { get; private set; }
    }
}
