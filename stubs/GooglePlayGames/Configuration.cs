// Stand-in for the Play Games plugin's configuration and the small types the plugin's interfaces in
// src/GooglePlayGames name. They carry no settings: the stand-in platform needs none.
namespace GooglePlayGames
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

    // Named only as a return type in IClientImpl.cs.
    public interface PlatformConfiguration
    {
    }
}

namespace GooglePlayGames.BasicApi
{
    // Named only in IClientImpl.cs; nothing produces a status code.
    public enum CommonStatusCodes
    {
    }
}
