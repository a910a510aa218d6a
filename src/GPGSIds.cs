/*
 * Holds string constants for Google Play Games ids, so callers pass a named constant instead of a
 * literal. The class has no state and no methods.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine.UI;

public static class GPGSIds
{
	public const string achievement_blue_archer = "ACHIEVEMENT_BLUE_ARCHER_ID";
	public const string achievement_the_best_warrior = "ACHIEVEMENT_THE_BEST_WARRIOR_ID";
	public const string achievement_good_archer = "ACHIEVEMENT_GOOD_ARCHER_ID";
	/// <summary>
	/// The only leaderboard id among these constants; every other entry is an achievement id.
	/// </summary>
	public const string leaderboard_high_score = "LEADERBOARD_HIGH_SCORE_ID";
	public const string achievement_good_warrior = "ACHIEVEMENT_GOOD_WARRIOR_ID";
	public const string achievement_warrior = "ACHIEVEMENT_WARRIOR_ID";
	public const string achievement_master_warrior = "ACHIEVEMENT_MASTER_WARRIOR_ID";
	public const string achievement_sharpshooter = "ACHIEVEMENT_SHARPSHOOTER_ID";
	public const string achievement_archer = "ACHIEVEMENT_ARCHER_ID";
	public const string achievement_soft_archer = "ACHIEVEMENT_SOFT_ARCHER_ID";
	public const string achievement_mega_warrior = "ACHIEVEMENT_MEGA_WARRIOR_ID";
}
