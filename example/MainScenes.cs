// Host part: the first scene, the main menu scene and the stage map scene, made in code as the scene
// files hold them (objects, components, references, initial active states).
using UnityEngine;
using UnityEngine.UI;

public static class MainScenes
{
	/// <summary>Holds the game's first script, which loads the player and opens MainScene.</summary>
	public static void BuildIntro()
	{
		// Only this one object is created for the first scene, with no canvas or other children.
		Build.Obj<Intro>("Intro");
	}

	public static void BuildMain()
	{
		// The canvas is the root of the scene, and every object built below hangs under it.
		Transform canvas = Build.Obj("Canvas").transform;

		UIMain main = Build.Obj<UIMain>("MainMenuUI", canvas);
		GameObject menu = Build.Obj("Menu", main.transform);
		Transform t = menu.transform;
		// UIMain receives the "Menu" container object itself, not any single button inside it.
		Build.Set(main, "_mainmenu", menu);
		Build.Button("Stage", t, main.setStage);
		Build.Button("Offline", t, main.setOffline);
		Build.Button("100Pin", t, main.set100Pin);
		Button multi = Build.Button("Multi", t, main.setMulti);
		// UIMain keeps the Image that is added to the Multi button, not the Button component.
		Build.Set(main, "_btnMulti", multi.gameObject.AddComponent<Image>());
		Image multiLock = Build.Obj<Image>("MultiLock", multi.transform);
		// Only the lock's Image component is switched off, so its GameObject stays active under
		// the Multi button.
		multiLock.enabled = false;
		Build.Set(main, "_labelMultiLock", multiLock);
		Build.Button("Shop", t, main.showShop);
		Build.Button("Profile", t, main.showProfile);
		Build.Button("Setting", t, main.showSetting);
		Build.Button("Quit", t, main.showQuit);
		Build.Button("Achievements", t, main.showAchievements);
		Build.Button("Leaderboards", t, main.showLeaderboards);
		Build.Button("More", t, main.showMoregames);
		Build.Set(main, "_btnShare", Build.Button("Share", t, main.showShare).transform);
		Build.Set(main, "_btnFacebook", Build.Button("Facebook", t, main.showFacebook).transform);
		Build.Set(main, "_btnYoutube", Build.Button("Youtube", t, main.showYoutube).transform);
		Build.Set(main, "_btnReview", Build.Button("Review", t, main.showReview).transform);
		Build.Set(main, "_btnSlide", Build.Button("Slide", t, main.showSlide).gameObject);
		// This button is built directly instead of through Build.Button so that its listener can
		// pass the Button itself to showRewardAd. The lambda captures reward, which is already
		// assigned before any click can happen.
		Button reward = Build.Obj<Button>("Reward", t);
		reward.onClick.AddListener(() => main.showRewardAd(reward));
		Build.Set(main, "_btnReward", reward);
		Build.Button("Special1", t, main.purchaseSpecial1);
		Build.Button("Special2", t, main.purchaseSpecial2);
		Build.Button("Special3", t, main.purchaseSpecial3);
		Money(t);

		// The third argument false creates ProfileUI inactive, so only the main menu shows at
		// first.
		UIProfile profile = Build.Obj<UIProfile>("ProfileUI", canvas, false);
		Build.Button("Main", profile.transform, profile.gotoMain);
		Build.Button("Setting", profile.transform, profile.showSetting);

		// The popups are added after every screen, so they come later among the canvas's children
		// and draw over the screens.
		Popups.AddCommon(canvas);
		Popups.AddMain(canvas);
	}

	// The map's rows: ROWS reused rows of BUTTONS stage buttons (enough for stages 1-20 while fewer
	// than 10 stages are cleared; the map starts one row before the last cleared stage's row).
	private const int ROWS = 4;
	private const int BUTTONS = 5;

	public static void BuildStage()
	{
		Transform canvas = Build.Obj("Canvas").transform;

		UIStageSelect stage = Build.Obj<UIStageSelect>("StageSelectUI", canvas);
		// _rowCount receives the number of buttons per row (5), not the number of rows (4).
		stage._rowCount = BUTTONS;
		Build.Set(stage, "_totalStarCount", Build.Text("TotalStar", stage.transform));
		Build.Button("Main", stage.transform, stage.gotoMain);
		Build.Button("ItemShop", stage.transform, stage.showItemShop);
		Build.Button("BallShop", stage.transform, stage.showBallShop);
		Build.Button("Option", stage.transform, stage.showOption);
		Money(stage.transform);

		RectTransform viewport = (RectTransform)Build.Obj("Viewport", stage.transform).transform;
		// Each row is 250 tall, so a viewport of 4 × 250 = 1000 holds exactly the four rows. The
		// scroll content gets the same size.
		viewport.sizeDelta = new Vector2(720f, ROWS * 250f);
		ScrollController scroll = Build.Obj<ScrollController>("Scroll", viewport);
		((RectTransform)scroll.transform).sizeDelta = new Vector2(720f, ROWS * 250f);
		Build.Set(stage, "_scroll", scroll);
		Build.Set(scroll, "_viewPort", viewport);

		ButtonIndexManager[] rows = new ButtonIndexManager[ROWS];
		for (int r = 0; r < ROWS; r++) {
			rows[r] = Build.Obj<ButtonIndexManager>("Row" + r, scroll.transform);
			((RectTransform)rows[r].transform).sizeDelta = new Vector2(720f, 250f);
			ButtonManager[] buttons = new ButtonManager[BUTTONS];
			Vector2[] positions = new Vector2[BUTTONS];
			Vector2[] lines = new Vector2[BUTTONS];
			for (int i = 0; i < BUTTONS; i++) {
				// Buttons are named by their place in the map: row r, button i is stage r*5+i+1.
				// Row 0 holds Stage1–Stage5, and row 3 holds Stage16–Stage20.
				Button button = Build.Obj<Button>("Stage" + (r * BUTTONS + i + 1), rows[r].transform);
				buttons[i] = button.gameObject.AddComponent<ButtonManager>();
				Build.Set(buttons[i], "_buttonImage", button.gameObject.AddComponent<Image>());
				Build.Set(buttons[i], "_stageNumber", Build.Text("Number", button.transform));
				button.onClick.AddListener(buttons[i].startGame);
				// The buttons sit at x = -240, -120, 0, 120 and 240. Each guide line sits 60 to
				// the right of its button, at -180, -60, 60, 180 and 300.
				positions[i] = new Vector2(-240f + 120f * i, 0f);
				lines[i] = new Vector2(-180f + 120f * i, 0f);
			}
			Build.Set(rows[r], "_isRequireReverse", true);
			Build.Set(rows[r], "_buttons", buttons);
			Build.Set(rows[r], "_buttonPositions", positions);
			Build.Set(rows[r], "_guideLinePositions", lines);
		}
		// The scroll gets all four rows in their build order, Row0 to Row3.
		Build.Set(scroll, "_indexManager", rows);

		// The stage map gets only the shared popups, without the main menu's package and
		// attendance popups.
		Popups.AddCommon(canvas);
	}

	/// <summary>The player's diamonds and gold, each a button to its shop tab.</summary>
	private static void Money(Transform parent)
	{
		// Both currency buttons are added to whatever parent is given, and each gets its own
		// "Count" text. The main menu and the stage map each call this once.
		Button diamond = Build.Obj<Button>("Diamond", parent);
		DiamondButton diamonds = diamond.gameObject.AddComponent<DiamondButton>();
		Build.Set(diamonds, "_diamondText", Build.Text("Count", diamond.transform));
		diamond.onClick.AddListener(diamonds.showDiamondShop);

		Button gold = Build.Obj<Button>("Gold", parent);
		ChipButton chips = gold.gameObject.AddComponent<ChipButton>();
		Build.Set(chips, "_chip", Build.Text("Count", gold.transform));
		gold.onClick.AddListener(chips.showChipShop);
	}
}
