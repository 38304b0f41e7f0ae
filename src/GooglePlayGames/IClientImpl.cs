/*
 * Internal contract for platform-specific pieces. It builds a platform configuration from client
 * settings and creates a token client. It also fetches player stats, passing a status code and the
 * stats to a callback, and sets popup gravity on a native client handle.
 */
namespace GooglePlayGames
{
    using Com.Google.Android.Gms.Games.Stats;
    using GooglePlayGames.BasicApi;
    using System;

    internal interface IClientImpl
    {
        PlatformConfiguration CreatePlatformConfiguration(PlayGamesClientConfiguration clientConfig);

        TokenClient CreateTokenClient(bool reset);

        void GetPlayerStats(IntPtr apiClientPtr, Action<CommonStatusCodes, PlayerStats> callback);

        void SetGravityForPopups(IntPtr apiClient, Gravity gravity);
    }
}
