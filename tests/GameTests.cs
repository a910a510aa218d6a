/*
 * Plays single-player matches through Host.Run, which takes a semicolon-separated script of
 * presses, drags, hits and waits plus a prefs folder and returns screen texts. The assertions read
 * screen[0] as the launch and screen[n] as the state after the nth command, with a seed counting
 * as a command. Veteran builds the starting folder for most tests, and each test then follows one
 * scripted match through health, projectile forces, coins, menus and the saved PlayerPrefs.txt.
 * Every test gets a fresh folder, so coins and scores never carry over between tests.
 */
using System.IO;
using System.Linq;
using Xunit;

public class GameTests
{
	/// <summary>A launch past the tutorial and the day's reward, with the given prefs on top.</summary>
	static string Veteran (params string[] prefs)
	{
		var folder = Host.NewFolder ();
		// Prefs entries read "type key value". Today's lastCollect keeps the daily reward from
		// opening, and firstStartEver 1 keeps PlayOnePlayer out of the tutorial, as the tutorial
		// test shows by leaving it out. Extra prefs are appended after these two.
		Host.Prefs (folder, new[] { "string lastCollect " + Host.Today, "int firstStartEver 1" }.Concat (prefs).ToArray ());
		return folder;
	}

	[Fact]
	public void DrawAimAndReleaseHitTheEnemyWithTheEquippedBowAndArrow ()
	{
		// Bow 2 with arrow 3 deals 40 per body hit, so the Archer's 100 drops to 60 and then 20.
		// The head hit then takes it to -80.
		var folder = Veteran ("int usedBow 2", "int usedArrow 3");
		var screen = Host.Run ("press PlayOnePlayer; drag 300 300 60 200; hit Enemies/Body; drag 150 240 90 240; drag 150 240 250 240; drag 150 240 50 200; drag 150 240 160 240; hit Enemies/LegB; drag 150 240 50 200; hit Enemies/Head; wait 2.5; quit", folder);
		Assert.Contains ("player health 100, bar 0.97, deals 40", screen[1]);
		Assert.Contains ("newest projectile Arrow flying with force (20.00, 8.33)", screen[2]);
		Assert.Contains ("enemy Archer health 60", screen[3]);
		// A 60-pixel leftward pull already gives the 20.00 horizontal force seen in the longer
		// first drag.
		Assert.Contains ("flying with force (20.00, 0.00)", screen[4]);
		// Pulling toward the enemy side instead of away from it fires with zero force.
		Assert.Contains ("flying with force (0.00, 0.00)", screen[5]);
		// A tap while the arrow flies leaves it flying.
		Assert.Contains ("newest projectile Arrow flying with force (18.57, 7.43)", screen[7]);
		Assert.Contains ("enemy Archer health 20", screen[8]);
		Assert.Contains ("HeadshotText at (5.50, -0.30)", screen[10]);
		// One kill adds 20 to the 100 coins the launch starts with, making the 120 that is saved
		// on quit.
		Assert.Contains ("Score=\"1\", Coins=\"120\"", screen[10]);
		Assert.Contains ("enemy Archer health -80 (fallen)", screen[10]);
		// After the 2.5-second wait the fallen Archer is replaced by the next enemy, with its own
		// damage.
		Assert.Contains ("enemy SpearThrower health 100, deals 25", screen[11]);
		// The coins the game earned are written when the application quits.
		Assert.Contains ("coins\t120", File.ReadAllText (Path.Combine (folder, "PlayerPrefs.txt")));
	}

	[Fact]
	public void TheEnemyShootsAndKillsThePlayerAndTheGameOverIsSaved ()
	{
		var folder = Veteran ();
		var screen = Host.Run ("seed 1; press PlayOnePlayer; wait 4; hit Player/Body; drag 150 240 50 200; hit Enemies/Head; wait 7; hit Player/Head", folder);
		// The negative horizontal force shows the enemy firing leftward at the player. A 20-point
		// hit then leaves 80 health.
		Assert.Contains ("newest projectile Arrow flying with force (-9.60, 2.35)", screen[3]);
		Assert.Contains ("player health 80, bar 0.77", screen[4]);
		Assert.Contains ("newest projectile Spear flying", screen[7]);
		// The game-over screen posts the score to the leaderboard before the prefs are read back.
		Assert.Contains ("games: score 1 to LEADERBOARD_ID", screen[8]);
		Assert.Contains ("[GameOver] game_overLabel=\"Game over\", Score=\"1\", BestScore=\"1\"", screen[8]);
		Assert.Contains ("(fallen)", screen[8]);
		var saved = File.ReadAllText (Path.Combine (folder, "PlayerPrefs.txt"));
		Assert.Contains ("bestScore\t1", saved);
		Assert.Contains ("coins\t120", saved);
	}

	[Fact]
	public void EveryEnemyComesUpWithItsWeaponInTurn ()
	{
		// Each round waits for the enemy's throw to land in Ground, kills the enemy with one
		// headshot, then waits for the next enemy. Seven rounds cover the seven weapons.
		var round = "wait 4.5; hit Ground; drag 150 240 50 200; hit Enemies/Head; wait 2.5; ";
		// All screens are joined with "> " into one string, so a weapon only has to show up on
		// some screen.
		var output = string.Join ("> ", Host.Run ("seed 3; press PlayOnePlayer; " + string.Concat (Enumerable.Repeat (round, 7)), Veteran ()));
		foreach (var weapon in new[] { "Arrow", "Spear", "Axe", "Knife", "Bomb", "Shuriken", "Mace" }) {
			Assert.Contains ("newest projectile " + weapon + " stuck in Ground", output);
		}
		Assert.Contains ("showing: BombEffect at", output);
		// The search starts at the last "> wait 2.5", so each screen is expected to start with its
		// command. After the seventh enemy the cycle comes back to a fresh Archer.
		Assert.Contains ("enemy Archer health 100, deals 20", output.Substring (output.LastIndexOf ("> wait 2.5")));
	}

	[Fact]
	public void ItemsComeFromFreeStockThenCoinsAndTheShieldStopsHits ()
	{
		var screen = Host.Run ("seed 1; press PlayOnePlayer; wait 4; hit Player/Body; press BuyHealth; press BuyShield; wait 5; hit Player/Head; press BuyFreeze; wait 3.9; wait 0.2; press BuyHealth", Veteran ("int coins 190", "int usedFreeShield 1"));
		// usedFreeShield 1 shows as a Count on the shield button, so the first shield costs no
		// coins.
		Assert.Contains ("ShieldButton, Count=\"1\", FreezeButton", screen[2]);
		Assert.Contains ("player health 80", screen[4]);
		// With no free health stock the health buy costs coins, 190 to 140, and restores the 80
		// health to 100.
		Assert.Contains ("Coins=\"140\"", screen[5]);
		Assert.Contains ("player health 100", screen[5]);
		Assert.Contains ("shield on", screen[6]);
		Assert.Contains ("ShieldButton, FreezeButton", screen[6]);
		Assert.Contains ("Coins=\"140\"", screen[6]);
		Assert.Contains ("Arrow meets Player/Shield", screen[8]);
		Assert.Contains ("player health 100, bar 0.97, shield on", screen[8]);
		// Freeze costs 60 coins, 140 to 80. The later health buy takes another 50, down to 30.
		Assert.Contains ("Coins=\"80\"", screen[9]);
		Assert.Contains ("Ice at", screen[9]);
		Assert.DoesNotContain ("audio: DrawBow", screen[10]);
		// The ice is still up at 3.9 seconds and gone 0.2 seconds later.
		Assert.DoesNotContain ("Ice at", screen[11]);
		Assert.Contains ("Coins=\"30\"", screen[12]);
	}

	[Fact]
	public void TooFewCoinsBuyNothing ()
	{
		var screen = Host.Run ("press PlayOnePlayer; press BuyFreeze; press BuyShield", Veteran ("int coins 40"));
		// 40 coins are below the freeze price of 60. The shield is also refused and the coins stay
		// at 40.
		Assert.DoesNotContain ("Ice at", screen[2]);
		Assert.DoesNotContain ("shield on", screen[3]);
		Assert.Contains ("Coins=\"40\"", screen[3]);
	}

	[Fact]
	public void PickupsAppearAreGrantedWhenShotAndGoAfterTenSeconds ()
	{
		var shot = Host.Run ("seed 1; press PlayOnePlayer; wait 5.1; drag 150 240 50 200; hit HealthPickup", Veteran ());
		Assert.Contains ("HealthPickup at (-0.58, 2.00)", shot[3]);
		// Hitting the pickup removes it and heals, and the arrow keeps flying through it.
		Assert.DoesNotContain ("HealthPickup at", shot[5]);
		Assert.Contains ("HealEffect at", shot[5]);
		Assert.Contains ("newest projectile Arrow flying", shot[5]);
		var missed = Host.Run ("seed 1; press PlayOnePlayer; wait 5.1; wait 10", Veteran ());
		Assert.Contains ("HealthPickup", missed[3]);
		// A pickup that is not shot is gone after ten more seconds.
		Assert.DoesNotContain ("HealthPickup", missed[4]);
	}

	[Fact]
	public void PauseExitMenuContinueReplayAndHome ()
	{
		var screen = Host.Run ("seed 1; press PlayOnePlayer; press PauseGame; wait 5; press ResumeGame; escape; escape; drag 150 240 50 200; hit Enemies/Head; wait 7; hit Player/Head; press WatchVideo; wait 1; wait 6; hit Player/Head; press Replay; press GoHome", Veteran ());
		Assert.Contains ("[PauseMenu] pausedLabel=\"Paused\", Score=\"0\"", screen[3]);
		// Five paused seconds fire no enemy projectile.
		Assert.Contains ("time stopped", screen[4]);
		Assert.DoesNotContain ("newest projectile", screen[4]);
		Assert.DoesNotContain ("[PauseMenu]", screen[5]);
		// The first escape opens the exit menu, and the second closes it again.
		Assert.Contains ("[ExitMenu]", screen[6]);
		Assert.DoesNotContain ("[ExitMenu]", screen[7]);
		Assert.Contains ("[GameOver] game_overLabel=\"Game over\", Score=\"1\", BestScore=\"1\", WatchVideoButton", screen[11]);
		Assert.Contains ("analytics: WatchedVideo ForContinue", screen[13]);
		Assert.Contains ("Score=\"1\"", screen[13]);
		Assert.DoesNotContain ("[GameOver]", screen[13]);
		// The newline right after BestScore means the second game over has no WatchVideoButton, so
		// a continue is offered once per match.
		Assert.Contains ("[GameOver] game_overLabel=\"Game over\", Score=\"1\", BestScore=\"1\"\n", screen[15]);
		// Replay starts a new match from a score of 0.
		Assert.Contains ("Score=\"0\"", screen[16]);
		Assert.Contains ("scene MainMenu", screen[17]);
	}

	[Fact]
	public void TutorialShowsItsMenuAndDotsDoesNotRaiseWeakShotsAndEndsAfterItsKill ()
	{
		var folder = Host.NewFolder ();
		// Leaving out firstStartEver makes PlayOnePlayer start the tutorial.
		Host.Prefs (folder, "string lastCollect " + Host.Today);
		var screen = Host.Run ("seed 1; press PlayOnePlayer; wait 5.1; drag 150 240 100 220 hold; release; drag 150 240 50 200; hit Enemies/Head; wait 2.5; drag 150 240 100 220", folder);
		Assert.Contains ("[TutorialMenu]", screen[3]);
		// During the tutorial menu, 5.1 seconds bring neither the pickup nor the enemy shot that
		// other matches get by then.
		Assert.DoesNotContain ("HealthPickup", screen[3]);
		Assert.DoesNotContain ("newest projectile", screen[3]);
		Assert.DoesNotContain ("[TutorialMenu]", screen[4]);
		Assert.Contains ("10 trajectory dots", screen[4]);
		// The held drag showed the dots, and the release fires this weak shot. The same drag made
		// after the tutorial kill gives the full (18.57, 7.43).
		Assert.Contains ("flying with force (3.13, 1.25)", screen[5]);
		Assert.DoesNotContain ("trajectory dots", screen[5]);
		Assert.Contains ("flying with force (18.57, 7.43)", screen[9]);
	}

	[Fact]
	public void PlatformsMoveUpAndDownAndSpin ()
	{
		var screen = Host.Run ("press PlayOnePlayer; wait 1; wait 1; wait 2; wait 2", Veteran ());
		// The positions are read at 1, 2, 4 and 6 seconds into the match. The spinning platform
		// has turned 102 after the first second.
		Assert.Contains ("MovingPlatform at (0.00, -1.53) turned 0, SpinningPlatform at (2.00, 2.50) turned 102", screen[2]);
		Assert.Contains ("MovingPlatform at (0.00, -2.01)", screen[3]);
		Assert.Contains ("MovingPlatform at (0.00, 0.99)", screen[4]);
		Assert.Contains ("MovingPlatform at (0.00, -1.78)", screen[5]);
	}
}
