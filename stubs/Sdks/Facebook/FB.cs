// Stand-in for the Facebook SDK's FB (Facebook.Unity): no session is ever opened: nobody is logged in, a login ends
// cancelled, a request is not sent, purchases logged are dropped.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public static class FB
    {
        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            if (callback != null)
                callback(new NoSessionResult());
        }

        public static void LogOut()
        {
        }

        public static void AppRequest(string message, IEnumerable<string> to = null, string data = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            if (callback != null)
                callback(new NoSessionResult());
        }

        public static void LogPurchase(float logPurchase, string currency = null)
        {
        }

        // What a dialog answers when the player has no session and closes it: cancelled, no token.
        private class NoSessionResult : ILoginResult, IAppRequestResult
        {
            public string Error
            {
                get { return null; }
            }

            public bool Cancelled
            {
                get { return true; }
            }

            public AccessToken AccessToken
            {
                get { return null; }
            }
        }
    }
}
