/*
 * Runs one two-player match in which the left side shoots by dragging near x 150 and the right
 * side by dragging near x 650. Shots from the right carry negative horizontal force. Timer pulls
 * the clock text out of a screen so that two screens can be compared. Each kill scores for the
 * shooter and resets the fallen side's health, and the clock ending the match brings up a
 * game-over menu that blocks further drags.
 */
using System.Text.RegularExpressions;
using Xunit;

public class TwoPlayerTests
{
	/// <summary>
	/// Returns the whole Timer="m:ss" text, or an empty string when the screen has no timer.
	/// </summary>
	static string Timer (string screen) => Regex.Match (screen, "Timer=\"[0-9:]+\"").Value;

	[Fact]
	public void EachSideDragsItsBowScoresTheOthersFallAndTheClockEndsTheMatch ()
	{
		var folder = Host.NewFolder ();
		Host.Prefs (folder, "string lastCollect " + Host.Today, "int usedBow 4", "int usedArrow 4");
		var screen = Host.Run ("press PlayTwoPlayers; drag 150 240 50 200; hit Enemies/Body; drag 650 240 750 200; hit Player/Body; wait 0.5; drag 150 240 50 200; hit Enemies/Head; wait 2.5; drag 650 240 660 240; hit Player/Head; wait 2.5; press PauseGame; wait 3; press ResumeGame; wait 185; drag 150 240 50 200", folder);
		// Bow 4 with arrow 4 deals 15, so one body hit leaves 85.
		Assert.Contains ("player health 100, bar 0.97, deals 15", screen[1]);
		Assert.Contains ("newest projectile Arrow flying with force (18.57, 7.43)", screen[2]);
		Assert.Contains ("enemy Archer health 85, deals 15", screen[3]);
		Assert.Contains ("newest projectile Arrow flying with force (-18.57, 7.43)", screen[4]);
		Assert.Contains ("player health 85", screen[5]);
		Assert.Matches ("LeftScore=\"1\", Timer=\"2:5[0-9]\", RightScore=\"0\"", screen[8]);
		Assert.Contains ("enemy Archer health 100", screen[9]);
		// A right-side pull further right mirrors the left side's full horizontal force.
		Assert.Contains ("flying with force (-20.00, 0.00)", screen[10]);
		Assert.Matches ("LeftScore=\"1\", Timer=\"2:5[0-9]\", RightScore=\"1\"", screen[11]);
		Assert.Contains ("player health -15", screen[11]);
		Assert.Contains ("player health 100", screen[12]);
		Assert.Contains ("[PauseMenuMultiplayer]", screen[13]);
		// The clock does not move while the pause menu is up.
		Assert.Equal (Timer (screen[13]), Timer (screen[14]));
		Assert.Contains ("[MultiplayerGameOver] LeftScore=\"1\", RightScore=\"1\"", screen[16]);
		// 185 seconds outlast the roughly three minutes left, so the clock ends at 0:00 with the
		// score level.
		Assert.Contains ("Timer=\"0:00\"", screen[16]);
		Assert.Contains ("time stopped", screen[16]);
		Assert.Contains ("a menu covers the screen", screen[17]);
	}
}
