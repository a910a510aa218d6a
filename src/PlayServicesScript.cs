/*
 * Reports leaderboard scores and achievement progress through Unity's Social API and the Google
 * Play Games plugin. Apart from ReportScore, every reporting path first checks that the local user
 * is signed in and does nothing otherwise, so nothing sent before sign-in is kept for later.
 * Achievements come in two kinds. One-shot ones are reported at 100 percent through
 * Social.ReportProgress. Incremental ones are advanced through
 * PlayGamesPlatform.IncrementAchievement, which needs Social.Active to be a PlayGamesPlatform when
 * the call runs. Every result callback ignores the outcome, so callers never learn of a failure.
 */
using UnityEngine;
using GooglePlayGames;

public class PlayServicesScript : MonoBehaviour 
{
	/// <summary>
	/// Achievement identifiers handed to the platform; each field is read by exactly one method
	/// below.
	/// </summary>
	private static string legHit50Times = "ACHIEVEMENT_ID_LEG_HIT_50";
	private static string legHit100Times = "ACHIEVEMENT_ID_LEG_HIT_100";
	private static string stomachHit120Times = "ACHIEVEMENT_ID_STOMACH_HIT_120";
	private static string headshot5 = "ACHIEVEMENT_ID_HEADSHOT_5";
	private static string headshot20 = "ACHIEVEMENT_ID_HEADSHOT_20";
	private static string headshot50 = "ACHIEVEMENT_ID_HEADSHOT_50";
	private static string headshot150 = "ACHIEVEMENT_ID_HEADSHOT_150";
	private static string headshot200 = "ACHIEVEMENT_ID_HEADSHOT_200";
	private static string headshot500 = "ACHIEVEMENT_ID_HEADSHOT_500";
	private static string blueSet10Enemies = "ACHIEVEMENT_ID_BLUE_SET_10";
	private static string greenSet13Enemies = "ACHIEVEMENT_ID_GREEN_SET_13";
	private static string purpleSet15Enemies = "ACHIEVEMENT_ID_PURPLE_SET_15";
	private static string redSet20Enemies = "ACHIEVEMENT_ID_RED_SET_20";
	private static string yellowSet30Enemies = "ACHIEVEMENT_ID_YELLOW_SET_30";
	private static string purpleArrow20Headshots = "ACHIEVEMENT_ID_PURPLE_ARROW_20";
	private static string yellowBowAndRedArrow30Headshots = "ACHIEVEMENT_ID_YELLOW_BOW_RED_ARROW_30";
	private static string use10Items = "ACHIEVEMENT_ID_USE_10_ITEMS";
	private static string use50Items = "ACHIEVEMENT_ID_USE_50_ITEMS";
	private static string use100Items = "ACHIEVEMENT_ID_USE_100_ITEMS";
	private static string useShield50Times = "ACHIEVEMENT_ID_USE_SHIELD_50";
	private static string kill100EnemiesInSesion = "ACHIEVEMENT_ID_KILL_100_IN_SESSION";
	private static string useIce80Times = "ACHIEVEMENT_ID_USE_ICE_80";
	private static string useHealth100Times = "ACHIEVEMENT_ID_USE_HEALTH_100";
	/// <summary>
	/// Leaderboard identifier read by ReportScore; it is public and not readonly, so assigning it
	/// elsewhere changes where later scores go.
	/// </summary>
	public static string leaderboradID = "LEADERBOARD_ID";

	/// <summary>
	/// Unlike the achievement methods, this sends without an authentication check, and its empty
	/// callback means a rejected score is simply lost.
	/// </summary>
	public static void ReportScore(int scoreToReport)
	{
		Social.ReportScore (scoreToReport, leaderboradID ,  (bool success) => {});
	}

	/// <summary>
	/// One headshot sends a step of 1 to each of the six headshot achievements, so after 3 calls
	/// every one of them has been advanced by 3; each target count is held by the platform, not
	/// here.
	/// </summary>
	public static void IncrementHeadshots()
	{
		IncrementHeadshot5Times ();
		IncrementHeadshot20Times ();
		IncrementHeadshot50Times ();
		IncrementHeadshot150Times ();
		IncrementHeadshot200Times ();
		IncrementHeadshot500Times ();
	}

	/// <summary>
	/// Same fan-out for item use: one call sends a step of 1 to each of the three item-use
	/// achievements.
	/// </summary>
	public static void IncrementUsedItems()
	{
		IncrementUseItmes10Times();
		IncrementUseItmes50Times();
		IncrementUseItmes100Times();
	}

	/// <summary>
	/// One-shot unlock: 100.0 marks the achievement complete, so the caller decides when the
	/// threshold was reached and this method only reports it.
	/// </summary>
	public static void Report50LegHitsInOneSesion()
	{
		if (Social.localUser.authenticated) {
			// The callback returns whether or not the report succeeded, so a failed report has no
			// effect here.
			Social.ReportProgress (legHit50Times, 100.0, (bool success) => {
				if (!success) return; });
		}
	}

	/// <summary>
	/// Same one-shot pattern as Report50LegHitsInOneSesion, for its own achievement.
	/// </summary>
	public static void Report100LegHitsInOneSesion()
	{
		if (Social.localUser.authenticated) {
			Social.ReportProgress (legHit100Times, 100.0, (bool success) => {
				if (!success) return; });
		}
	}

	public static void Report120StomchHitsInOneSesion()
	{
		if (Social.localUser.authenticated) {
			Social.ReportProgress (stomachHit120Times, 100.0, (bool success) => {
				if (!success) return; });
		}
	}

	/// <summary>
	/// Private step reached only through IncrementHeadshots; the cast throws if Social.Active is
	/// some platform other than PlayGamesPlatform.
	/// </summary>
	private static void IncrementHeadshot5Times()
	{
		if (Social.localUser.authenticated) 
		{
			((PlayGamesPlatform) Social.Active).IncrementAchievement (headshot5, 1, (bool success) => {});
		}
	}

	private static void IncrementHeadshot20Times()
	{
		if (Social.localUser.authenticated) 
		{
			((PlayGamesPlatform) Social.Active).IncrementAchievement (headshot20, 1, (bool success) => {});
		}
	}

	private static void IncrementHeadshot50Times()
	{
		if (Social.localUser.authenticated) 
		{
			((PlayGamesPlatform) Social.Active).IncrementAchievement (headshot50, 1, (bool success) => {});
		}
	}

	private static void IncrementHeadshot150Times()
	{
		if (Social.localUser.authenticated) 
		{
			((PlayGamesPlatform) Social.Active).IncrementAchievement (headshot150, 1, (bool success) => {});
		}
	}

	private static void IncrementHeadshot200Times()
	{
		if (Social.localUser.authenticated) 
		{
			((PlayGamesPlatform) Social.Active).IncrementAchievement (headshot200, 1, (bool success) => {});
		}
	}

	private static void IncrementHeadshot500Times()
	{
		if (Social.localUser.authenticated) 
		{
			((PlayGamesPlatform) Social.Active).IncrementAchievement (headshot500, 1, (bool success) => {});
		}
	}

	/// <summary>
	/// Adds the caller's amount in a single request, so several kills can be counted at once; the
	/// value is passed through unchanged.
	/// </summary>
	public static void IncrementBlueSet10Kills(int amount)
	{
		if (Social.localUser.authenticated) 
		{
			((PlayGamesPlatform) Social.Active).IncrementAchievement (blueSet10Enemies, amount, (bool success) => {});
		}
	}

	public static void IncrementGreenSet13Kills(int amount)
	{
		if (Social.localUser.authenticated) 
		{
			((PlayGamesPlatform) Social.Active).IncrementAchievement (greenSet13Enemies, amount, (bool success) => {});
		}
	}

	public static void IncrementPurpleSet15Kills(int amount)
	{
		if (Social.localUser.authenticated) 
		{
			((PlayGamesPlatform) Social.Active).IncrementAchievement (purpleSet15Enemies, amount, (bool success) => {});
		}
	}

	public static void IncrementRedSet20Kills(int amount)
	{
		if (Social.localUser.authenticated) 
		{
			((PlayGamesPlatform) Social.Active).IncrementAchievement (redSet20Enemies, amount, (bool success) => {});
		}
	}

	public static void IncrementYellowSet30Kills(int amount)
	{
		if (Social.localUser.authenticated) 
		{
			((PlayGamesPlatform) Social.Active).IncrementAchievement (yellowSet30Enemies, amount, (bool success) => {});
		}
	}

	/// <summary>
	/// Same pattern as the set-kill methods: amount is added in one request to the purple-arrow
	/// headshot achievement.
	/// </summary>
	public static void IncrementPurpleArrow20Headshots(int amount)
	{
		if (Social.localUser.authenticated) 
		{
			((PlayGamesPlatform) Social.Active).IncrementAchievement (purpleArrow20Headshots, amount, (bool success) => {});
		}
	}

	public static void IncrementYellowBowRedArrow30Headshots(int amount)
	{
		if (Social.localUser.authenticated) 
		{
			((PlayGamesPlatform) Social.Active).IncrementAchievement (yellowBowAndRedArrow30Headshots, amount, (bool success) => {});
		}
	}

	/// <summary>
	/// Private steps reached only through IncrementUsedItems, each adding exactly 1.
	/// </summary>
	private static void IncrementUseItmes10Times()
	{
		if (Social.localUser.authenticated) 
		{
			((PlayGamesPlatform) Social.Active).IncrementAchievement (use10Items, 1, (bool success) => {});
		}
	}

	private static void IncrementUseItmes50Times()
	{
		if (Social.localUser.authenticated) 
		{
			((PlayGamesPlatform) Social.Active).IncrementAchievement (use50Items, 1, (bool success) => {});
		}
	}

	private static void IncrementUseItmes100Times()
	{
		if (Social.localUser.authenticated) 
		{
			((PlayGamesPlatform) Social.Active).IncrementAchievement (use100Items, 1, (bool success) => {});
		}
	}

	/// <summary>
	/// Public single-step increment: each call advances this achievement by exactly 1.
	/// </summary>
	public static void IncrementUseShield50Times()
	{
		if (Social.localUser.authenticated) 
		{
			((PlayGamesPlatform) Social.Active).IncrementAchievement (useShield50Times, 1, (bool success) => {});
		}
	}

	/// <summary>
	/// One-shot report at 100 percent, like the leg-hit methods; the session count itself is
	/// tracked by the caller.
	/// </summary>
	public static void Kill100EnemiesInOneSession()
	{
		if (Social.localUser.authenticated) {
			Social.ReportProgress (kill100EnemiesInSesion, 100.0, (bool success) => {
				if (!success) return; });
		}
	}

	/// <summary>
	/// Ice and health use are counted one step per call in the same way as the shield.
	/// </summary>
	public static void IncrementIce80Times()
	{
		if (Social.localUser.authenticated) 
		{
			((PlayGamesPlatform) Social.Active).IncrementAchievement (useIce80Times, 1, (bool success) => {});
		}
	}

	public static void IncrementHealth100Times()
	{
		if (Social.localUser.authenticated) 
		{
			((PlayGamesPlatform) Social.Active).IncrementAchievement (useHealth100Times, 1, (bool success) => {});
		}
	}
}
