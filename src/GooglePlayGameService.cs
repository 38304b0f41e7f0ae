/*
 * Wraps Google Play Games sign-in, leaderboard and achievement calls behind a scene singleton.
 * Start configures and activates the Play Games platform, then signs in. The show methods
 * authenticate through Social first when needed. Each Unlock method maps a counter to at most one
 * achievement ID, which it reports at full progress.
 */
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using GooglePlayGames.BasicApi;

public class GooglePlayGameService : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so the most recently awoken instance wins; callers reach the service through
	/// it.
	/// </summary>
	public static GooglePlayGameService instance;

	private void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Default client configuration, built once in Start and passed to InitializeInstance before
	/// Activate.
	/// </summary>
	private static PlayGamesClientConfiguration _GPGConfig;

	void Start()
	{
		_GPGConfig = new PlayGamesClientConfiguration.Builder().Build();
		PlayGamesPlatform.InitializeInstance (_GPGConfig);
		PlayGamesPlatform.DebugLogEnabled = true;

		// Activate makes Play Games the Social.Active implementation, so the Social calls below
		// route to it.
		PlayGamesPlatform.Activate ();

		GameCenterPlatform.ShowDefaultAchievementCompletionBanner (true);

		Signin();		
	}

	/// <summary>
	/// Authentication runs asynchronously and its result is only logged, so nothing here retries or
	/// waits.
	/// </summary>
	public void Signin()
	{
		PlayGamesPlatform.Instance.Authenticate((bool success) => {
			if(success)
			{
				Debug.Log("GPGS login success");
			}
			else
			{
				Debug.Log("GPGS login failed");
			}
		});
	}

	public void ShowAchievementUI()
	{
		// When the user is not signed in, authentication runs first and the UI opens from its
		// callback only on success. The early return keeps the UI from opening twice or before
		// sign-in.
		if (!Social.localUser.authenticated)
		{
			Social.localUser.Authenticate((bool success) => {
				if (success) {
					Social.ShowAchievementsUI();
				}
			});			
			return;
		}
		Social.ShowAchievementsUI();
	}

	public void ShowLeaderboardUI()
	{
		if (!Social.localUser.authenticated)
		{
			Social.localUser.Authenticate((bool success) => {
				if (success) {
					Social.ShowLeaderboardUI();
				}
			});			
			return;
		}
		// When already signed in, the leaderboard opens through the Play Games instance directly,
		// while the post-authentication path uses Social.
		PlayGamesPlatform.Instance.ShowLeaderboardUI();
	}

	public void ReportScore(int score)
	{
		// Reports the score to the board named by this ID; the success flag is ignored.
		PlayGamesPlatform.Instance.ReportScore(score, "LEADERBOARD_ID_GENERAL",
			(bool success) => {
			});
	}

	/// <summary>
	/// Unlocks only on exact milestone counts: 1, 10, 100, 1000 or 10000. Any other count, such as
	/// 50, reports nothing. Progress 100 marks the achievement complete.
	/// </summary>
	public void UnlockAchievementGameCount(int gameCount)
	{
		string aid;

		if(gameCount == 1)
		{
			aid = "ACHIEVEMENT_ID_GAME_COUNT_1";
			PlayGamesPlatform.Instance.ReportProgress(aid, 100.0f, null);
		}
		else if(gameCount == 10)
		{
			aid = "ACHIEVEMENT_ID_GAME_COUNT_10";
			PlayGamesPlatform.Instance.ReportProgress(aid, 100.0f, null);
		}
		else if(gameCount == 100)
		{
			aid = "ACHIEVEMENT_ID_GAME_COUNT_100";
			PlayGamesPlatform.Instance.ReportProgress(aid, 100.0f, null);
		}
		else if(gameCount == 1000)
		{
			aid = "ACHIEVEMENT_ID_GAME_COUNT_1000";
			PlayGamesPlatform.Instance.ReportProgress(aid, 100.0f, null);
		}
		else if(gameCount == 10000)
		{
			aid = "ACHIEVEMENT_ID_GAME_COUNT_10000";
			PlayGamesPlatform.Instance.ReportProgress(aid, 100.0f, null);
		}
	}

	/// <summary>
	/// Picks the single decade band that contains the coin total. For example, 2500 falls in [1000,
	/// 10000) and reports only COIN_1000. A boundary value like 1000 goes to the higher band, and
	/// values under 10 or at least 1000000 report nothing. Lower tiers are not reported alongside.
	/// </summary>
	public void UnlockAchievementCoin(int coin)
	{
		string aid;

		if(coin >= 10 && coin < 100)
		{
			aid = "ACHIEVEMENT_ID_COIN_10";
			PlayGamesPlatform.Instance.ReportProgress(aid, 100.0f, null);
		}
		else if(coin >= 100 && coin < 1000)
		{
			aid = "ACHIEVEMENT_ID_COIN_100";
			PlayGamesPlatform.Instance.ReportProgress(aid, 100.0f, null);
		}
		else if(coin >= 1000 && coin < 10000)
		{
			aid = "ACHIEVEMENT_ID_COIN_1000";
			PlayGamesPlatform.Instance.ReportProgress(aid, 100.0f, null);
		}
		else if(coin >= 10000 && coin < 100000)
		{
			aid = "ACHIEVEMENT_ID_COIN_10000";
			PlayGamesPlatform.Instance.ReportProgress(aid, 100.0f, null);
		}
		else if(coin >= 100000 && coin < 1000000)
		{
			aid = "ACHIEVEMENT_ID_COIN_100000";
			PlayGamesPlatform.Instance.ReportProgress(aid, 100.0f, null);
		}
	}

	/// <summary>
	/// Same banding as UnlockAchievementCoin: for example, 99 reports SCORE_10 and 100 reports
	/// SCORE_100.
	/// </summary>
	public void UnlockAchievementScore(int score)
	{
		string aid;

		if(score >= 10 && score < 100)
		{
			aid = "ACHIEVEMENT_ID_SCORE_10";
			PlayGamesPlatform.Instance.ReportProgress(aid, 100.0f, null);
		}
		else if(score >= 100 && score < 1000)
		{
			aid = "ACHIEVEMENT_ID_SCORE_100";
			PlayGamesPlatform.Instance.ReportProgress(aid, 100.0f, null);
		}
		else if(score >= 1000 && score < 10000)
		{
			aid = "ACHIEVEMENT_ID_SCORE_1000";
			PlayGamesPlatform.Instance.ReportProgress(aid, 100.0f, null);
		}
		else if(score >= 10000 && score < 100000)
		{
			aid = "ACHIEVEMENT_ID_SCORE_10000";
			PlayGamesPlatform.Instance.ReportProgress(aid, 100.0f, null);
		}
		else if(score >= 100000 && score < 1000000)
		{
			aid = "ACHIEVEMENT_ID_SCORE_100000";
			PlayGamesPlatform.Instance.ReportProgress(aid, 100.0f, null);
		}
	}

	/// <summary>
	/// Matches the score exactly against a fixed list of milestones. A value such as 360, between
	/// 320 and 400, matches nothing and reports nothing.
	/// </summary>
	public void UnlockAchievementScoreNow(int score)
	{
		string aid;

		if(score == 40)
		{
			aid = "ACHIEVEMENT_ID_SCORE_NOW_40";
			PlayGamesPlatform.Instance.ReportProgress(aid, 100.0f, null);
		}
		else if(score == 80)
		{
			aid = "ACHIEVEMENT_ID_SCORE_NOW_80";
			PlayGamesPlatform.Instance.ReportProgress(aid, 100.0f, null);
		}
		else if(score == 120)
		{
			aid = "ACHIEVEMENT_ID_SCORE_NOW_120";
			PlayGamesPlatform.Instance.ReportProgress(aid, 100.0f, null);
		}
		else if(score == 160)
		{
			aid = "ACHIEVEMENT_ID_SCORE_NOW_160";
			PlayGamesPlatform.Instance.ReportProgress(aid, 100.0f, null);
		}
		else if(score == 200)
		{
			aid = "ACHIEVEMENT_ID_SCORE_NOW_200";
			PlayGamesPlatform.Instance.ReportProgress(aid, 100.0f, null);
		}
		else if(score == 240)
		{
			aid = "ACHIEVEMENT_ID_SCORE_NOW_240";
			PlayGamesPlatform.Instance.ReportProgress(aid, 100.0f, null);
		}
		else if(score == 280)
		{
			aid = "ACHIEVEMENT_ID_SCORE_NOW_280";
			PlayGamesPlatform.Instance.ReportProgress(aid, 100.0f, null);
		}
		else if(score == 320)
		{
			aid = "ACHIEVEMENT_ID_SCORE_NOW_320";
			PlayGamesPlatform.Instance.ReportProgress(aid, 100.0f, null);
		}
		else if(score == 400)
		{
			aid = "ACHIEVEMENT_ID_SCORE_NOW_400";
			PlayGamesPlatform.Instance.ReportProgress(aid, 100.0f, null);
		}
		else if(score == 600)
		{
			aid = "ACHIEVEMENT_ID_SCORE_NOW_600";
			PlayGamesPlatform.Instance.ReportProgress(aid, 100.0f, null);
		}
		else if(score == 888)
		{
			aid = "ACHIEVEMENT_ID_SCORE_NOW_888";
			PlayGamesPlatform.Instance.ReportProgress(aid, 100.0f, null);
		}
		else if(score == 1000)
		{
			aid = "ACHIEVEMENT_ID_SCORE_NOW_1000";
			PlayGamesPlatform.Instance.ReportProgress(aid, 100.0f, null);
		}
	}

	/// <summary>
	/// Same decade banding for the removal count, from 10 up to but not including 1000000.
	/// </summary>
	public void UnlockAchievementRemoval(int removeCount)
	{
		string aid;

		if(removeCount >= 10 && removeCount < 100 )
		{
			aid = "ACHIEVEMENT_ID_REMOVAL_10";
			PlayGamesPlatform.Instance.ReportProgress(aid, 100.0f, null);
		}
		else if(removeCount >= 100 && removeCount < 1000)
		{
			aid = "ACHIEVEMENT_ID_REMOVAL_100";
			PlayGamesPlatform.Instance.ReportProgress(aid, 100.0f, null);
		}
		else if(removeCount >= 1000 && removeCount < 10000)
		{
			aid = "ACHIEVEMENT_ID_REMOVAL_1000";
			PlayGamesPlatform.Instance.ReportProgress(aid, 100.0f, null);
		}
		else if(removeCount >= 10000 && removeCount < 100000)
		{
			aid = "ACHIEVEMENT_ID_REMOVAL_10000";
			PlayGamesPlatform.Instance.ReportProgress(aid, 100.0f, null);
		}
		else if(removeCount >= 100000 && removeCount < 1000000)
		{
			aid = "ACHIEVEMENT_ID_REMOVAL_100000";
			PlayGamesPlatform.Instance.ReportProgress(aid, 100.0f, null);
		}
	}
}
