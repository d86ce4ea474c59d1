/*
 * Checks that gold and diamonds set in one run are loaded again after restarting with a new host,
 * and shown on the main menu.
 */
using Xunit;

public class StartTests : Play
{
	[Fact]
	public void SavedPlayerIsLoadedAndMainMenuOpens()
	{
		host.Start();
		PlayerInfo.Instance.Gold = 123456;
		PlayerInfo.Instance.Diamond = 42;
		NewHost();
		string screen = host.Start();
		Assert.Contains("scene: MainScene", screen);
		Assert.Contains("screen: MainMenuUI", screen);
		Assert.Contains("Diamond/Count: 42", screen);
		// 123456 gold is expected as 123.4K, so the display cuts the fraction off rather than
		// rounding to 123.5K.
		Assert.Contains("Gold/Count: 123.4K", screen);
		Assert.Empty(UnityEngine.Engine.errors);
	}
}
