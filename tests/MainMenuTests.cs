/*
 * Drives the main menu through Host.Run scripts and checks what a launch restores from prefs, how
 * the daily reward, rate prompt, spin wheel and shop change coins and stock, and which panels
 * escape, the play buttons and the games service open. Several tests run Host.Run more than once
 * on one folder, so state saved by one launch is read by the next. SavedPrefs reads the
 * tab-separated key and value lines that the game writes.
 */
using System;
using System.IO;
using ArabicSupport;
using Xunit;

public class MainMenuTests
{
	static string SavedPrefs (string folder) => File.ReadAllText (Path.Combine (folder, "PlayerPrefs.txt"));

	[Fact]
	public void FirstLaunchGrantsCoinsSignsInAndOffersTheFirstDailyReward ()
	{
		// Host.Run without a folder starts from empty prefs, as a first launch.
		var launch = Host.Run ("quit")[0];
		Assert.Contains ("BestScore=\"0\", Coins=\"100\"", launch);
		Assert.Contains ("LogOutButton, UserImg[PlayerPicture], UserName=\"Local Player\"", launch);
		Assert.Contains ("Day1=\"Day 1\" (green), Day2=\"Day 2\",", launch);
	}

	[Fact]
	public void LaunchRestoresLanguageSoundScoreAndTheLockedSpinTimer ()
	{
		var folder = Host.NewFolder ();
		// lastSpinTime is written with DateTime.ToBinary. One hour ago leaves 22:59 on the spin
		// lock, which runs 24 hours from a spin.
		Host.Prefs (folder, "string UsedLanguage local_ar", "int soundOn 1", "int bestScore 7", "int coins 300", "string lastSpinTime " + DateTime.Now.AddHours (-1).ToBinary ());
		var screen = Host.Run ("press Settings.SetActive true; press PlayClickSound", folder);
		Assert.Contains ("BestScore=\"7\", Coins=\"300\"", screen[0]);
		// The Arabic play label is passed through ArabicFixer.Fix before comparing. SpinLabel
		// below is compared without it.
		Assert.Contains ("playLabel=\"" + ArabicFixer.Fix ("العب") + "\"", screen[0]);
		Assert.Contains ("SpinTimerText=\"22:59:", screen[0]);
		// With soundOn 1 the settings show SoundOff, and the click that follows plays no audio.
		Assert.Contains ("SoundButton[SoundOff]", screen[1]);
		Assert.DoesNotContain ("audio:", screen[2]);
	}

	[Fact]
	public void EveryThirdLaunchShowsTheRatePromptInsteadOfTheDailyReward ()
	{
		var folder = Host.NewFolder ();
		// Each Host.Run on the same folder counts as one launch. The first two show the daily
		// reward.
		Assert.Contains ("[DailyReward]", Host.Run ("quit", folder)[0]);
		Assert.Contains ("[DailyReward]", Host.Run ("quit", folder)[0]);
		var third = Host.Run ("press Rate", folder);
		Assert.Contains ("[RateMenu]", third[0]);
		Assert.DoesNotContain ("[DailyReward]", third[0]);
		Assert.Contains ("android: com.unity3d.player.UnityPlayer.currentActivity.Rate(\"\")", third[1]);
		Assert.DoesNotContain ("[RateMenu]", third[1]);
		// After the rate prompt is answered, the daily reward it displaced opens.
		Assert.Contains ("[DailyReward]", third[1]);
	}

	[Fact]
	public void SoundOffIsKeptAcrossLaunchesAndInTheGame ()
	{
		var folder = Host.NewFolder ();
		var first = Host.Run ("press ToggleMusic; press PlayClickSound", folder);
		Assert.DoesNotContain ("audio: ButtonClick", first[2]);
		var next = Host.Run ("press PlayClickSound; press PlayOnePlayer; press PlayClickSound; press ToggleMusic; press PlayClickSound", folder);
		// The muted state saved by the first launch holds at the start of the next one and inside
		// the game.
		Assert.DoesNotContain ("audio: ButtonClick", next[1]);
		Assert.Contains ("SoundButton[SoundOff]", next[2]);
		Assert.DoesNotContain ("audio: ButtonClick", next[3]);
		Assert.Contains ("SoundButton[SoundOn]", next[4]);
		Assert.Contains ("audio: ButtonClick", next[5]);
	}

	[Fact]
	public void LanguageRelabelsTheMenusAndAnUnknownOneFallsBackToEnglish ()
	{
		var folder = Host.NewFolder ();
		var screen = Host.Run ("press Settings.SetActive true; press SetLanguage local_ar; press SetLanguage local_fr", folder);
		Assert.Contains ("languageLabel=\"" + ArabicFixer.Fix ("اللغة") + "\"", screen[2]);
		Assert.Contains ("playLabel=\"" + ArabicFixer.Fix ("العب") + "\"", screen[2]);
		Assert.Contains ("SpinLabel=\"أدر\"", screen[2]);
		// An unknown language code falls back to English, and local_en is what gets saved.
		Assert.Contains ("playLabel=\"Play\"", screen[3]);
		Assert.Contains ("[Settings] languageLabel=\"Language\"", screen[3]);
		Assert.Contains ("UsedLanguage\tlocal_en", SavedPrefs (folder));
	}

	[Fact]
	public void DailyRewardGoesOnAfterYesterdaysCollectionOnceADay ()
	{
		var folder = Host.NewFolder ();
		// lastCollect is stored as a day-of-week name, so yesterday's name makes today
		// collectable.
		Host.Prefs (folder, "string lastCollect " + DateTime.Now.AddDays (-1).DayOfWeek, "int currentReward 1");
		var screen = Host.Run ("press CollectReward", folder);
		// currentReward 1 marks Day 1 as done and lights Day 2.
		Assert.Contains ("Day1=\"Day 1\", Done, Day2=\"Day 2\" (green), Day3", screen[0]);
		Assert.DoesNotContain ("[DailyReward]", screen[1]);
		Assert.Contains ("usedFreeHealth\t2", SavedPrefs (folder));
		// A launch after collecting does not offer the reward again.
		Assert.DoesNotContain ("[DailyReward]", Host.Run ("quit", folder)[0]);
	}

	[Fact]
	public void SpinWheelGivesOneFreeSpinADayThenPaidOrVideoSpins ()
	{
		var folder = Host.NewFolder ();
		Host.Prefs (folder, "string lastCollect " + Host.Today, "int coins 500");
		// With seed 6 the free spin lands on 150 coins, 500 to 650. The 400-coin paid spin leaves
		// 250, too few for a second paid spin, so the video spin is next.
		var screen = Host.Run ("seed 6; press ShowSpinMenu; press StartSpinning; press Claim; wait 17; press Claim; press StartSpinning; press PayToSpin; wait 17; press Claim; press PayToSpin; press WatchVideoToSpin; wait 1; press Close", folder);
		Assert.Contains ("SpinText=\"SPIN\", SpinButton, CloseButton", screen[2]);
		// Starting the free spin locks it for 23:59:59 at once.
		Assert.Contains ("SpinText=\"23:59:59\"", screen[3]);
		Assert.Contains ("the button that calls Claim is hidden or locked", screen[4]);
		Assert.Matches ("audio: Spin \\(x[1-9][0-9]\\)", screen[5]);
		// Every slot can come up: this free spin lands on 150 coins.
		Assert.Contains ("ClaimButton, CloseButton, Amount=\"X 150\"", screen[5]);
		Assert.Contains ("SpinButton (locked), PayToSpinButton, Price=\"400\", WatchVideoButton", screen[6]);
		Assert.Contains ("the button that calls StartSpinning is hidden or locked", screen[7]);
		Assert.Contains ("Coins=\"250\"", screen[8]);
		Assert.Contains ("[NoEnoughCoins]", screen[11]);
		Assert.Contains ("ads: rewarded video shown", screen[12]);
		Assert.Contains ("log: REPORT EVENT", screen[13]);
		Assert.DoesNotContain ("[SpinMenu]", screen[14]);
		// The spins' stock rewards are saved along with the coins.
		Assert.Matches ("usedFreeFreeze\t([3-9]|1[0-9])", SavedPrefs (folder));
	}

	[Fact]
	public void ShopBuysEquipsAndRewardsAVideo ()
	{
		var folder = Host.NewFolder ();
		Host.Prefs (folder, "string lastCollect " + Host.Today, "int coins 1200");
		var screen = Host.Run ("press Shop.SetActive true; press BuyOrUseBow 2; press SwitchTabs 1; press BuyOrUseArrow 4; press SwitchTabs 0; press BuyOrUseBow 0; press BuyOrUseBow 2; wait 1; press WatchVideo; wait 1", folder);
		// Buying bow 2 for 1000 coins takes 1200 to 200 and raises the power from 15 to 25.
		Assert.Contains ("Power=\"15\", ShopCoins=\"1200\"", screen[1]);
		Assert.Contains ("Power=\"25\", ShopCoins=\"200\"", screen[2]);
		Assert.Contains ("Bow2, Price=\"1000\", InUse", screen[2]);
		Assert.Contains ("ArrowTabButton[ActiveTab]", screen[3]);
		Assert.Contains ("Arrow0, Price=\"0\", InUse", screen[3]);
		// Arrow 4 costs more than the 200 coins left.
		Assert.Contains ("[NoEnoughCoins]", screen[4]);
		Assert.Contains ("Power=\"15\", ShopCoins=\"200\"", screen[6]);
		// Equipping the bow already bought costs nothing, so the coins stay at 200.
		Assert.Contains ("Power=\"25\", ShopCoins=\"200\"", screen[7]);
		// The watched video adds 100 coins.
		Assert.Contains ("ShopCoins=\"300\"", screen[10]);
		Assert.Contains ("usedBow\t2", SavedPrefs (folder));
	}

	[Fact]
	public void EscapeWalksBackThroughThePanelsToTheExitMenu ()
	{
		var screen = Host.Run ("escape; press ShowSpinMenu; escape; press Shop.SetActive true; press BuyOrUseBow 4; escape; escape; escape; press QuitApp");
		Assert.DoesNotContain ("[DailyReward]", screen[1]);
		// The first escape closes the daily reward of a first launch, and the coins read 250
		// against the 100 such a launch shows.
		Assert.Contains ("Coins=\"250\"", screen[1]);
		Assert.DoesNotContain ("[SpinMenu]", screen[3]);
		Assert.Contains ("[Shop]", screen[6]);
		// The escape closes the not-enough-coins popup but leaves the shop open.
		Assert.DoesNotContain ("[NoEnoughCoins]", screen[6]);
		Assert.DoesNotContain ("[Shop]", screen[7]);
		Assert.Contains ("[ExitMenu]", screen[8]);
		Assert.Contains ("application quit", screen[9]);
	}

	[Fact]
	public void PlayButtonsLoadTheGameInTheirMode ()
	{
		var screen = Host.Run ("press PlayOnePlayer; press GoHome; press PlayOnePlayer; press GoHome; press PlayTwoPlayers; press GoHome; press PlayTutorial; press GoHome; press Reset");
		// A fresh launch has no firstStartEver, so the first single-player game is the tutorial.
		// The second one is not.
		Assert.Contains ("[TutorialMenu]", screen[1]);
		Assert.Contains ("scene MainMenu", screen[2]);
		Assert.Contains ("[GameMenu]", screen[3]);
		Assert.DoesNotContain ("[TutorialMenu]", screen[3]);
		// Two-player mode opens its own menu with a 3:00 clock.
		Assert.Contains ("[MultiplayerGameMenu] LeftScore=\"0\", Timer=\"3:00\"", screen[5]);
		Assert.DoesNotContain ("[GameMenu]", screen[5]);
		Assert.Contains ("[TutorialMenu]", screen[7]);
		Assert.Contains ("scene MainMenu", screen[9]);
	}

	[Fact]
	public void GamesServiceLogsOutAndInAndShowsAchievementsAndLeaderboard ()
	{
		var screen = Host.Run ("press LogIn; press LogOut; wait 6; press LogIn; press ShowAchievements; press ShowLeaderboard");
		Assert.Contains ("games: signed out", screen[2]);
		// The logged-out panel shows only after the six-second wait.
		Assert.Contains ("LogInButton, UserImg[DefaultUserIcon], UserName=\"Log In\"", screen[3]);
		Assert.Contains ("LogOutButton, UserImg[PlayerPicture], UserName=\"Local Player\"", screen[4]);
		Assert.Contains ("games: achievements [", screen[5]);
		Assert.Contains ("games: leaderboard LEADERBOARD_ID best 0", screen[6]);
	}

	[Fact]
	public void MoreGamesAndPrivacyPolicyOpenTheirPages ()
	{
		var screen = Host.Run ("press MoreGames; press PrivacyPolicy");
		Assert.Contains ("open URL: https://play.google.com/store/apps/developer?id=Sample+Studio", screen[1]);
		Assert.Contains ("open URL: https://studio.example/p/privacy-policy.html", screen[2]);
	}
}
