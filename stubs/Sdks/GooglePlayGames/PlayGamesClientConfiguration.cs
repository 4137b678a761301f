// Stand-in for the Google Play Games plugin's PlayGamesClientConfiguration (GooglePlayGames.BasicApi).
namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}
