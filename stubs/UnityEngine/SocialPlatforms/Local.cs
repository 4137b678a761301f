// Stand-in for Unity's default social platform (UnityEngine.SocialPlatforms): nobody is signed in.
using System;

namespace UnityEngine.SocialPlatforms
{
    public class Local : ISocialPlatform
    {
        private sealed class LocalUser : ILocalUser
        {
            public string userName { get { return ""; } }
            public string id { get { return "0"; } }
            public bool isFriend { get { return false; } }
            public bool authenticated { get { return false; } }
            public bool underage { get { return false; } }

            /// <summary>
            /// This always fails; Unity's Local platform signs in a dummy local user and reports
            /// success.
            /// </summary>
            public void Authenticate(Action<bool> callback)
            {
                callback?.Invoke(false);
            }

            public void Authenticate(Action<bool, string> callback)
            {
                callback?.Invoke(false, "Not signed in");
            }
        }

        private readonly ILocalUser _localUser = new LocalUser();

        public ILocalUser localUser
        {
            get { return _localUser; }
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            callback?.Invoke(false);
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            callback?.Invoke(new IAchievement[0]);
        }

        public void ShowAchievementsUI()
        {
        }
    }
}
