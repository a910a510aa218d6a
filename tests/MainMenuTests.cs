using Xunit;

public class MainMenuTests
{
	[Fact]
	public void FirstLaunchShowsCoinsAndTheDailyReward ()
	{
		var output = Host.Run ("quit");
		Assert.Contains ("Coins=\"100\"", output);
		Assert.Contains ("Day1=\"Day 1\" (green)", output);
	}
}
