// Stand-in for Unity's ILocalUser (UnityEngine.SocialPlatforms).
using System;

namespace UnityEngine.SocialPlatforms
{
    /// <summary>
    /// Lacks Unity's friends and LoadFriends.
    /// </summary>
    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        void Authenticate(Action<bool, string> callback);
        bool authenticated { get; }
        bool underage { get; }
    }
}
