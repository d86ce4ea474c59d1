// The menus a player walks through: main menu, stage map, shop, settings, profile, quit, language.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Drives the menus as a player would, by sending click, back and wait commands to the host and
/// checking the printed screen, the player record and the messages sent to the activity. Each test
/// starts from a fresh host created by the Play base, whose save folder belongs to that test.
/// NewHost restarts the program over the same folder, so a second Start shows what was saved, such
/// as the sound setting, the bought ball and the day's attendance. Art and MusicPlays read the live
/// scene directly for things the printed screen does not show.
/// </summary>
public class MenuTests : Play
{
	/// <summary>The sprite the named (active) object's image shows; the scene's blank art is named after its field.</summary>
	static string Art(string name)
	{
		// GameObject.Find returns only active objects, so the named object must be on screen. An
		// image with no sprite gives null rather than a name.
		Sprite sprite = GameObject.Find(name).GetComponent<Image>().sprite;
		return sprite == null ? null : sprite.name;
	}

	static bool MusicPlays()
	{
		// Music counts as playing if any looping AudioSource on the SoundManager is playing, so
		// one-shot effects are ignored.
		return GameObject.Find("SoundManager").GetComponents<AudioSource>().Any(a => a.loop && a.isPlaying);
	}

	[Fact]
	public void MainMenuButtonsOpenTheirScreens()
	{
		var cases = new[] {
			("Stage", "scene: StageScene"), ("Offline", "scene: GameScene"), ("100Pin", "scene: BonusScene"),
			("Shop", "popup: ShopPopup"), ("Setting", "popup: SettingPopup"), ("Quit", "popup: QuitPopup"),
			("Slide", "popup: SlidePopup"), ("Profile", "screen: ProfileUI"),
		};
		foreach (var (button, opens) in cases) {
			// Each button is clicked on a freshly started main menu, because the previous case has
			// left it for another scene, popup or screen.
			NewHost();
			host.Start();
			string shown = Do("click " + button);
			Assert.Contains(opens, shown);
			Assert.Empty(Engine.errors);
		}
		// The last case clicked Profile, so the profile screen is still up here, and its Main
		// button leads back.
		Assert.DoesNotContain("screen: MainMenuUI", Do("screen"));
		Assert.Contains("screen: MainMenuUI", Do("click Main"));
	}

	[Fact]
	public void MultiplayerIsLockedUntilStageOneIsCleared()
	{
		host.Start();
		// The two Close clicks dismiss the popups that Start opens on the main menu, the
		// attendance and package offers, so the Multi button can be clicked.
		Do("click Close", "click Close");
		Assert.Equal("_sprMultiLock", Art("Multi"));
		string shown = Do("click Multi");
		Assert.DoesNotContain("popup:", shown);
		// While locked, the click only shows the MultiLock image. The wait of 1.5 seconds checks
		// that it hides again and that no popup ever opens.
		Assert.True(GameObject.Find("MultiLock").GetComponent<Image>().enabled);
		Assert.DoesNotContain("popup:", Do("wait 1.5"));
		Assert.False(GameObject.Find("MultiLock").GetComponent<Image>().enabled);

		PlayerInfo.Instance.clearLevel = 1;
		// Leaving the main menu and coming back rebuilds it, so the Multi art is read again with
		// clearLevel 1.
		Do("click Profile", "click Main");
		Assert.Equal("_sprMultiUnlock", Art("Multi"));
		Assert.Contains("popup: BettingPopup", Do("click Multi"));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void MainMenuOffersThePackageAndGivesTheDaysDiamondOnce()
	{
		// Start returns the first screen. On the first run of the day the attendance popup pays
		// one diamond before the package popup is shown.
		string shown = host.Start();
		Assert.Contains("popup: SpecialPopup", shown);
		Assert.Contains("popup: AttendancePopup", shown);
		Assert.Contains("Diamond/Count: 1", shown);
		shown = Do("click Close");
		Assert.DoesNotContain("AttendancePopup", shown);
		Assert.Contains("popup: SpecialPopup", shown);

		// The same save folder on the same day means attendance is already taken, so only the
		// package popup comes back.
		NewHost();
		shown = host.Start();
		Assert.Contains("popup: SpecialPopup", shown);
		Assert.DoesNotContain("AttendancePopup", shown);
		// Buying only sends purchase 6 to the store and closes the popup. The diamond count stays
		// at the attendance diamond.
		shown = Do("click Buy");
		Assert.Equal("send INAPP_PURCHASE 6", Sent().Last());
		Assert.DoesNotContain("popup:", shown);
		Assert.Contains("Diamond/Count: 1", shown);
		Assert.Equal(1, PlayerInfo.Instance.Diamond);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void SlideMenuSlidesOutOnceForTwoQuickBackKeys()
	{
		host.Start();
		// The first back key starts the slide-out; a second one a frame later while it moves on
		// does not start it again from the menu's place.
		Do("click Slide", "wait 0.5", "back");
		// The panel's x position is sampled once the first back key has started the slide-out.
		RectTransform panel = (RectTransform)Object.FindObjectOfType<SlidePopup>().transform.Find("Panel");
		float x = panel.anchoredPosition.x;
		Engine.PressKey(KeyCode.Escape);
		Engine.Step(Host.FRAME);
		// A larger x one frame after the second Escape shows the slide went on moving rather than
		// restarting from where the menu sits.
		Assert.True(panel.anchoredPosition.x > x);
		string shown = Do("wait 0.5");
		Assert.DoesNotContain("SlidePopup", shown);
		Assert.Contains("popup: AttendancePopup", shown);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void StageMapMarksFollowProgress()
	{
		host.Start();
		PlayerInfo p = PlayerInfo.Instance;
		p.clearLevel = 3;
		p.setClearGrade(1, 4);
		p.setClearGrade(2, 1);
		string map = Do("click Stage");
		Assert.Contains("TotalStar: 4/3000", map);
		// Each cleared stage's art indexes _spriteOpen by its grade. Stages 3 and 4 show index 0,
		// and stage 5, beyond clearLevel 3 plus one, shows the lock.
		Assert.Equal(new[] { "_spriteOpen[4]", "_spriteOpen[1]", "_spriteOpen[0]", "_spriteOpen[0]" }, new[] { 1, 2, 3, 4 }.Select(i => Art("Stage" + i)));
		Assert.Contains("Stage4/Number: 4", map);
		Assert.Equal("_spriteLock", Art("Stage5"));
		Assert.Contains(" Stage5(off) ", map);
		Assert.DoesNotContain("Stage5/Number", map);
		// Stage 6 has a bonus map: shown as a bonus once stage 2 is cleared, locked until stage 5 is.
		Assert.Equal("_spriteBonusLock", Art("Stage6"));
		Assert.Contains(" Stage6(off) ", map);

		// With clearLevel 5, stage 6 becomes an interactive bonus entry with no number, while
		// stage 10 stays locked.
		p.clearLevel = 5;
		map = Do("click Main", "wait 0.5", "click Stage");
		Assert.Equal("_spriteBonus", Art("Stage6"));
		Assert.Contains(" Stage6 ", map);
		Assert.DoesNotContain("Stage6/Number", map);
		Assert.Equal("_spriteLock", Art("Stage10"));

		// Once the bonus map is cleared, stage 6 shows as an ordinary open stage with its number.
		p.clearBonusLevel = 6;
		map = Do("click Main", "wait 0.5", "click Stage");
		Assert.Equal("_spriteOpen[0]", Art("Stage6"));
		Assert.Contains("Stage6/Number: 6", map);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void StageButtonsStartTheirGames()
	{
		host.Start();
		PlayerInfo.Instance.clearLevel = 5;
		Do("click Stage");
		// With clearLevel 5, stage 7 is past the next open stage, so the host refuses the click.
		Assert.Contains("button Stage7 is not interactable", Do("click Stage7"));
		Assert.Contains("scene: GameScene", Do("click Stage3"));
		Assert.Equal(3, PlayerInfo.Instance.level);
		Assert.False(GameManager.Instance.isBonusStage);

		NewHost();
		host.Start();
		Do("click Stage");
		Assert.Contains("scene: BonusScene", Do("click Stage6"));
		Assert.Equal(6, PlayerInfo.Instance.level);
		Assert.True(GameManager.Instance.isBonusStage);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void ShopSellsBallsForGoldAndGoldForDiamonds()
	{
		host.Start();
		PlayerInfo.Instance.Diamond = 10;
		// Start leaves 5000 gold, so the 4K shown means ball 1 cost 1000. The diamonds are set to
		// 10 after the attendance diamond, so gold pack 0 costs all 10 and adds 10000, giving 14K.
		string shop = Do("click Shop", "click TabBall", "click BuyBall1");
		Assert.Contains("Gold/Count: 4K", shop);
		Assert.Contains("EquipBall1/Owned: EQUIP\n", shop.Replace("\r", ""));
		shop = Do("click EquipBall1");
		Assert.Contains("EquipBall1/Owned: EQUIPPED", shop);
		Assert.Contains("EquipBall0/Owned: EQUIP\n", shop.Replace("\r", ""));
		shop = Do("click TabGold", "click BuyGold0");
		Assert.Contains("Diamond/Count: 0", shop);
		Assert.Contains("Gold/Count: 14K", shop);

		// A new run over the same saves shows that the ball, the equip choice and the gold were
		// all stored.
		NewHost();
		host.Start();
		Assert.Equal(1, PlayerInfo.Instance.equipBall);
		Assert.True(PlayerInfo.Instance.isOwnedBall(1));
		Assert.Equal(14000, PlayerInfo.Instance.Gold);
		Assert.Contains("EquipBall1/Owned: EQUIPPED", Do("click Shop", "click TabBall"));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void ShopShortfallOffersTheShop()
	{
		host.Start();
		// Ball 9 costs more than the 5000 starting gold. The refusal changes nothing, and Ok moves
		// to the gold tab.
		string shown = Do("click Shop", "click TabBall", "click BuyBall9");
		Assert.Contains("popup: ChoicePopup", shown);
		Assert.Contains("Description: Not enough gold. Go to the shop?", shown);
		Assert.Equal(5000, PlayerInfo.Instance.Gold);
		Assert.False(PlayerInfo.Instance.isOwnedBall(9));
		shown = Do("click Ok");
		Assert.DoesNotContain("ChoicePopup", shown);
		Assert.Contains("BuyGold0/Price: 10", shown);

		// The player holds only the attendance diamond, so gold pack 2 is refused, and Ok then
		// moves to the diamond tab.
		shown = Do("click BuyGold2");
		Assert.Contains("Description: Not enough diamonds. Go to the shop?", shown);
		Assert.Equal(5000, PlayerInfo.Instance.Gold);
		shown = Do("click Ok");
		Assert.DoesNotContain("ChoicePopup", shown);
		Assert.Contains("BuyDiamond0/Price: BUY", shown);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void InAppPurchaseOnlyAsksTheStore()
	{
		host.Start();
		// The one diamond is the attendance popup's.
		string shown = Do("click Shop", "click BuyDiamond3");
		Assert.Contains("send INAPP_PURCHASE 3", Sent());
		Assert.Contains("Diamond/Count: 1", shown);
		Do("click Close", "click Special2");
		Assert.Contains("send INAPP_PURCHASE 7", Sent());
		Assert.Equal(1, PlayerInfo.Instance.Diamond);
		Assert.Equal(5000, PlayerInfo.Instance.Gold);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void SoundSettingIsSavedAndApplied()
	{
		host.Start();
		// Sound is on in a fresh save, so the menu music plays from Start.
		Assert.True(MusicPlays());
		Do("click Setting");
		Assert.Equal("_spriteSoundOn", Art("Sound"));
		Do("click Sound");
		Assert.False(PlayerInfo.Instance.IsSound);
		Assert.Equal("_spriteSoundOff", Art("Sound"));
		Assert.False(MusicPlays());

		// NewHost unmutes the SoundManager, yet the saved setting still stops the music on Start.
		// This shows that the setting is applied at startup.
		NewHost();
		host.Start();
		Assert.False(PlayerInfo.Instance.IsSound);
		Assert.False(MusicPlays());
		Do("click Setting");
		Assert.Equal("_spriteSoundOff", Art("Sound"));
		Do("click Sound");
		Assert.Equal("_spriteSoundOn", Art("Sound"));
		Assert.True(MusicPlays());

		NewHost();
		host.Start();
		Assert.True(PlayerInfo.Instance.IsSound);
		Assert.True(MusicPlays());
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void SettingShowsDeviceIdAndConsentButton()
	{
		// The device values must be set before Start, which reads them. The Uuid line and the
		// REWARD message both carry the id's final group.
		host.activity.deviceId = "f47ac10b-58cc-4372-a567-0e02b2c3d479";
		host.activity.version = "2.3.4";
		host.Start();
		string shown = Do("click Setting");
		Assert.Contains("Uuid: 0e02b2c3d479", shown);
		Assert.Contains("Version: 2.3.4", shown);
		Assert.DoesNotContain("Gdpr", shown);
		Do("click Reward");
		Assert.Contains("send REWARD 0e02b2c3d479", Sent());

		// NewHost clears this flag, so the setting screen must be reopened after setting it for
		// the Gdpr button to show.
		GdprManager.Instance.isGDPROptionBtnOn = true;
		Assert.Contains(" Gdpr ", Do("click Close", "click Setting"));
		Assert.Contains("popup: GdprPopup", Do("click Gdpr"));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void ProfileShowsThePlayersRecord()
	{
		host.Start();
		Do("click Close", "click Close");
		PlayerInfo p = PlayerInfo.Instance;
		p.win = 7; p.lose = 2; p.draw = 1;
		p.multiTotalScore = 1234; p.multiBestScore = 250; p.multiStrikeCount = 30; p.multiSpareCount = 20;
		p.clearLevel = 12; p.setClearGrade(1, 3); p.setClearGrade(2, 2);
		p.stageStrikeCount = 40; p.stageSpareCount = 50;
		string shown = Do("click Profile");
		// The total is 7 + 2 + 1 = 10 games, and 7 of 10 gives 70%. The stars are the grades 3 + 2
		// = 5.
		foreach (string line in new[] { "_txtRecord: Total 10 / Win 7 (70%)", "_txtMultiTotal: 1234 Score", "_txtMultiBest: 250 Score",
			"_txtMultiStrike: 30 Count", "_txtMultiSpare: 20 Count", "_txtLastStage: 12 Step", "_txtTotalGetStar: 5 / 3000",
			"_txtStageStrike: 40 Count", "_txtStageSpare: 50 Count" }) {
			Assert.Contains(line, shown);
		}
		Assert.Contains("screen: MainMenuUI", Do("back"));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void QuitPopupQuitsOrShowsMoreGames()
	{
		host.Start();
		Do("click Close", "click Close");
		// With no popup open on the main menu, the back key opens the quit confirmation.
		string shown = Do("back");
		Assert.Contains("popup: QuitPopup", shown);
		Assert.Contains("Description: Do you want to quit the game?", shown);
		Do("click More");
		Assert.Contains("send MOREGAMES_DEV", Sent());
		Assert.False(host.quit);
		Do("click Quit");
		Assert.True(host.quit);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void DeviceLanguagePicksTheTexts()
	{
		// The language must be set before Start for the texts to be chosen from it.
		host.activity.language = "ko";
		host.Start();
		Assert.Contains("Description: 다이아가 부족합니다. 상점으로 이동하시겠습니까?", Do("click Shop", "click TabGold", "click BuyGold0"));
		// A text with no Korean version falls back to English.
		Assert.Contains("Description: Do you want to quit the game?", Do("click Cancel", "click Close", "click Quit"));

		NewHost();
		// An unknown language code falls back to the English texts.
		host.activity.language = "xx";
		host.Start();
		Assert.Contains("Description: Not enough diamonds. Go to the shop?", Do("click Shop", "click TabGold", "click BuyGold0"));
		Assert.Empty(Engine.errors);
	}
}
