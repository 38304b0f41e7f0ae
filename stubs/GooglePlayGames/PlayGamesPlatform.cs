// Stand-in for the Play Games plugin's platform: sign-in always succeeds with a local player, the
// leaderboard and achievement screens only log and count their openings, and reported scores and
// achievements are kept in lists and answered true.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform instance;
        private static PlayGamesClientConfiguration configuration;

        public static bool DebugLogEnabled { get; set; }

        // Created on first use if Activate has not run yet.
        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PlayGamesPlatform();
                }
                return instance;
            }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration config)
        {
            configuration = config;
            instance = new PlayGamesPlatform();
            Debug.Log("[Play Games stand-in] InitializeInstance");
        }

        // Installs the platform as Social.Active.
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            Debug.Log("[Play Games stand-in] Activate");
            return Instance;
        }

        private readonly LocalUser user = new LocalUser();

        // (board, score) in the order reported.
        public readonly List<KeyValuePair<string, long>> reportedScores = new List<KeyValuePair<string, long>>();
        // Achievement ids in the order reported, duplicates kept, whatever the progress.
        public readonly List<string> reportedAchievements = new List<string>();
        public int leaderboardUIShown;
        public int achievementsUIShown;

        public ILocalUser localUser
        {
            get { return user; }
        }

        public void Authenticate(Action<bool> callback)
        {
            user.Authenticate(callback);
        }

        public void ShowLeaderboardUI()
        {
            leaderboardUIShown++;
            Debug.Log("[Play Games stand-in] leaderboard UI opened");
        }

        public void ShowAchievementsUI()
        {
            achievementsUIShown++;
            Debug.Log("[Play Games stand-in] achievements UI opened");
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            reportedScores.Add(new KeyValuePair<string, long>(board, score));
            Debug.Log("[Play Games stand-in] score " + score + " reported to " + board);
            if (callback != null)
            {
                callback(true);
            }
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            reportedAchievements.Add(achievementID);
            Debug.Log("[Play Games stand-in] achievement " + achievementID + " progress " + progress);
            if (callback != null)
            {
                callback(true);
            }
        }

        private class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                Debug.Log("[Play Games stand-in] local player signed in");
                if (callback != null)
                {
                    callback(true);
                }
            }
        }
    }
}
