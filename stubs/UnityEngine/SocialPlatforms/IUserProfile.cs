// Stand-in for Unity's IUserProfile (UnityEngine.SocialPlatforms).
namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
        bool isFriend { get; }
    }
}
