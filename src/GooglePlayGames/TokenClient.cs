/*
 * Internal contract for requesting sign-in tokens. Setters choose whether to request an email, an
 * auth code and an id token, and also set the web client id, account name, OAuth scopes and popup
 * hiding. FetchTokens hands an int result to its callback, and NeedsToRun is a separate query.
 */
namespace GooglePlayGames
{
    using System;

    internal interface TokenClient
    {
        string GetEmail();

        string GetAuthCode();

        string GetIdToken();
        void Signout();
        void SetRequestAuthCode(bool flag, bool forceRefresh);

        void SetRequestEmail(bool flag);

        void SetRequestIdToken(bool flag);

        void SetWebClientId(string webClientId);

        void SetAccountName(string accountName);

        void AddOauthScopes(string[] scopes);

        void SetHidePopups(bool flag);

        bool NeedsToRun();

        void FetchTokens(System.Action<int> callback);
    }
}
