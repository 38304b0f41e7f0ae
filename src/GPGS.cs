/*
 * Holds string constants for achievement IDs and one leaderboard ID, with no state or methods.
 * There are 28 achievement constants, seven tiers for each of four counters: removals, points,
 * coins and games. Callers refer to these names instead of repeating the literal IDs, so a changed
 * ID is edited in one place.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
    public static class GPGS
{
    /// <summary>
    /// The tiers are not listed in numeric order. For removals, points and coins, each counter has
    /// one tier per power of ten from 10 to 10,000,000.
    /// </summary>
    public const string achievement_100000_removals = "ACHIEVEMENT_ID_100000_REMOVALS";
    public const string achievement_100_removals = "ACHIEVEMENT_ID_100_REMOVALS";
    public const string achievement_10_removals = "ACHIEVEMENT_ID_10_REMOVALS";
    public const string achievement_10_points = "ACHIEVEMENT_ID_10_POINTS";
    public const string achievement_1000000_coins = "ACHIEVEMENT_ID_1000000_COINS";
    public const string achievement_1000000_games = "ACHIEVEMENT_ID_1000000_GAMES";
    public const string achievement_10000000_points = "ACHIEVEMENT_ID_10000000_POINTS";
    public const string achievement_10000_points = "ACHIEVEMENT_ID_10000_POINTS";
    public const string achievement_10000000_removals = "ACHIEVEMENT_ID_10000000_REMOVALS";
    public const string achievement_1000_points = "ACHIEVEMENT_ID_1000_POINTS";
    public const string achievement_1000_removals = "ACHIEVEMENT_ID_1000_REMOVALS";
    public const string achievement_1000_coins = "ACHIEVEMENT_ID_1000_COINS";
    public const string achievement_1000_games = "ACHIEVEMENT_ID_1000_GAMES";
    public const string achievement_10000_coins = "ACHIEVEMENT_ID_10000_COINS";
    public const string achievement_10000000_coins = "ACHIEVEMENT_ID_10000000_COINS";
    /// <summary>
    /// Games is the only counter that starts at 1, and its top tier is 1,000,000 rather than
    /// 10,000,000.
    /// </summary>
    public const string achievement_1_game = "ACHIEVEMENT_ID_1_GAME";
    public const string achievement_100000_points = "ACHIEVEMENT_ID_100000_POINTS";
    public const string achievement_100_coins = "ACHIEVEMENT_ID_100_COINS";
    public const string achievement_100_games = "ACHIEVEMENT_ID_100_GAMES";
    public const string achievement_10000_removals = "ACHIEVEMENT_ID_10000_REMOVALS";
    public const string achievement_100_points = "ACHIEVEMENT_ID_100_POINTS";
    public const string achievement_10000_games = "ACHIEVEMENT_ID_10000_GAMES";
    public const string achievement_1000000_removals = "ACHIEVEMENT_ID_1000000_REMOVALS";
    public const string achievement_100000_coins = "ACHIEVEMENT_ID_100000_COINS";
    public const string achievement_10_coins = "ACHIEVEMENT_ID_10_COINS";
    public const string achievement_100000_games = "ACHIEVEMENT_ID_100000_GAMES";
    public const string achievement_10_games = "ACHIEVEMENT_ID_10_GAMES";
    public const string achievement_1000000_points = "ACHIEVEMENT_ID_1000000_POINTS";
    /// <summary>
    /// This is the one leaderboard constant, separate from the 28 achievement IDs above.
    /// </summary>
    public const string leaderboard_best_score = "LEADERBOARD_ID_BEST_SCORE";
}
