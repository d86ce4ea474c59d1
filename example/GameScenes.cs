// Host part: the two game scenes, made in code as the scene files hold them (objects, components,
// references, initial active states). GameScene: one rack of 10 pins (stage, offline and online
// modes). BonusScene: 100 pins in ten PinControls of ten (bonus stages and the 100-pin mode).
using UnityEngine;
using UnityEngine.UI;

public static class GameScenes
{
	// Diamond prices of the items bought in the game, in Def.ITEM_TYPE order.
	private static readonly int[] ITEM_PRICES = { 3, 3, 5, 5, 5 };

	public static void BuildGame()
	{
		BuildScene(false);
	}

	public static void BuildBonus()
	{
		BuildScene(true);
	}

	/// <summary>
	/// Builds both scenes from one path: bonus drops the computer, the sub camera and the
	/// multiplayer popups, and swaps the single rack for the hundred pins of BonusPins.
	/// </summary>
	private static void BuildScene(bool bonus)
	{
		// Prefab templates live active under this inactive holder: they never wake, their clones do.
		Transform prefabs = Build.Obj("Prefabs", null, false).transform;
		Game game = Build.Obj<Game>("Game");

		// Game always gets an array of racks: one in the game scene, ten in the bonus scene.
		PinControl[] racks = bonus ? BonusPins() : new PinControl[] { Rack("Pins", 1, new Vector3(0f, 0f, 100f), 1.2f) };
		Build.Set(game, "_pinControls", racks);

		MoveBall ball = Ball();
		Build.Set(game, "_ball", ball);
		if (!bonus) {
			Computer computer = Build.Obj<Computer>("Computer");
			// The head pin is pin 1, which Rack stores at index 0. The rack's _pins must already
			// be set for it to be read back here.
			Build.Set(computer, "_headPin", Build.Get<Pin[]>(racks[0], "_pins")[0].transform);
			Build.Set(game, "_computer", computer);
		}
		Build.Set(game, "_mapTools", Map(prefabs));

		// The gutter blocker starts inactive.
		Build.Set(game, "_gutterBlocker", Build.Obj("GutterBlocker", null, false));
		GameObject ground = Build.Obj("Ground");
		ground.layer = LayerMask.NameToLayer("Ground");
		Build.Set(game, "_ground", ground);
		// Both gutter colliders carry the Gutter tag. Only their names tell them apart.
		foreach (string side in new string[] { "GutterLeft", "GutterRight" }) {
			Collider gutter = Build.Obj<Collider>(side);
			gutter.tag = "Gutter";
		}

		Camera main = Build.Obj<Camera>("MainCamera");
		main.tag = "MainCamera";
		Build.Set(game, "_mainCam", main);
		game._camMove = CamMove(main);
		if (!bonus) {
			Camera sub = Build.Obj<Camera>("SubCamera");
			// The sub camera starts disabled, and its controller follows the ball.
			sub.enabled = false;
			SubCameraController controller = sub.gameObject.AddComponent<SubCameraController>();
			controller._camera = sub;
			Build.Set(controller, "_target", ball.transform);
			Build.Set(game, "_subCameraController", controller);
		}

		Transform canvas = Build.Obj("Canvas").transform;
		Ingame(game, canvas, prefabs, bonus);
		AddPausePopup(canvas);
		AddGameOverPopup(canvas, bonus);
		AddContinuePopup(canvas);
		if (!bonus) {
			// One popup type is built twice under two names, each as its own object.
			Popups.Popup<MultiStartPopup>("MultiStartPopup", canvas);
			Popups.Popup<MultiStartPopup>("KorMultiStartPopup", canvas);
		}
		Popups.AddCommon(canvas);
	}

	// ---- the lane ----

	/// <summary>A rack of ten pins numbered from first, in the standard triangle (pin 1 at head, 7-10 the back row).</summary>
	private static PinControl Rack(string name, int first, Vector3 head, float spacing)
	{
		PinControl rack = Build.Obj<PinControl>(name);
		Pin[] pins = new Pin[10];
		int n = 0;
		// n runs 0 to 9 across the four rows, and i grows toward +x. So the lowest number in each
		// row sits at its −x end.
		for (int row = 0; row < 4; row++) {
			for (int i = 0; i <= row; i++, n++) {
				// Row r holds r+1 pins centred on x 0. Rows are spacing × 0.866 (about sin 60°)
				// apart, so every pin is spacing from its neighbours. For spacing 1.2 and a head
				// at z 100, the back row is at z ≈ 103.12 and runs from x −1.8 to 1.8.
				pins[n] = AddPin(first + n, rack.transform, head + new Vector3((i - row * 0.5f) * spacing, 0f, row * spacing * 0.866f));
			}
		}
		Build.Set(rack, "_pins", pins);
		Build.Set(rack, "_firstPinNumber", first);
		return rack;
	}

	/// <summary>100 pins: ten rows of ten across the wide bonus lane, each row a PinControl numbered 10r+1..10r+10.</summary>
	private static PinControl[] BonusPins()
	{
		PinControl[] racks = new PinControl[10];
		for (int r = 0; r < 10; r++) {
			// The names Pins1, Pins11 … Pins91 match each row's first pin number.
			racks[r] = Build.Obj<PinControl>("Pins" + (r * 10 + 1));
			Pin[] pins = new Pin[10];
			for (int i = 0; i < 10; i++) {
				// x runs from −5.4 to 5.4 in steps of 1.2, and the rows run from z 85 to 95.8.
				pins[i] = AddPin(r * 10 + i + 1, racks[r].transform, new Vector3((i - 4.5f) * 1.2f, 0f, 85f + r * 1.2f));
			}
			Build.Set(racks[r], "_pins", pins);
			Build.Set(racks[r], "_firstPinNumber", r * 10 + 1);
		}
		return racks;
	}

	private static Pin AddPin(int number, Transform rack, Vector3 position)
	{
		Pin pin = Build.Obj<Pin>("Pin" + number, rack);
		pin.gameObject.layer = LayerMask.NameToLayer("Pin");
		pin.transform.localPosition = position;
		pin.gameObject.AddComponent<Rigidbody>();
		pin.gameObject.AddComponent<Collider>();
		Build.Set(pin, "_audio", pin.gameObject.AddComponent<AudioSource>());
		// Each pin gets its own inactive BonusMark child.
		Build.Set(pin, "_bonusMark", Build.Obj("BonusMark", pin.transform, false));
		return pin;
	}

	/// <summary>The ball at the foul line and its twin (shown by the twin ball item).</summary>
	private static MoveBall Ball()
	{
		Transform start = Build.Obj("BallStart").transform;
		// y 0.5 matches the first point of _backSwing, so the normal backswing starts where the
		// ball is created.
		start.position = new Vector3(0f, 0.5f, 0f);

		MoveBall ball = Build.Obj<MoveBall>("Ball");
		ball.gameObject.layer = LayerMask.NameToLayer("Ball");
		ball.gameObject.AddComponent<Rigidbody>();
		ball.gameObject.AddComponent<MeshRenderer>();
		ball.gameObject.AddComponent<Collider>();
		ball._audio = ball.gameObject.AddComponent<AudioSource>();
		Build.Set(ball, "_ballPower", Power(ball.gameObject));

		// The twin starts inactive. It has its own Rigidbody (kept as _twinBall), the Ball layer
		// and its own BallPower.
		GameObject twin = Build.Obj("TwinBall", null, false);
		twin.layer = LayerMask.NameToLayer("Ball");
		ball._twinBall = twin.AddComponent<Rigidbody>();
		twin.AddComponent<MeshRenderer>();
		twin.AddComponent<Collider>();
		Build.Set(ball, "_twinBallPower", Power(twin));

		Build.Set(ball, "_createPosition", start);
		// The backswing: touch() moves the ball along it from rest (t 0, where a push forward
		// takes over at z 0) to the top of the swing (t 1) as the finger pulls down.
		Build.Set(ball, "_backSwing", new Vector3[] { new Vector3(0f, 0.5f, 0f), new Vector3(0f, 0.5f, -1.5f), new Vector3(0f, 1.5f, -2f) });
		// The big ball's path is the normal one raised by 0.25.
		Build.Set(ball, "_backSwingBig", new Vector3[] { new Vector3(0f, 0.75f, 0f), new Vector3(0f, 0.75f, -1.5f), new Vector3(0f, 1.75f, -2f) });
		return ball;
	}

	private static BallPower Power(GameObject ball)
	{
		BallPower power = ball.AddComponent<BallPower>();
		// One inactive effect object per ball product, Effect0 upward, indexed by product number.
		GameObject[] effects = new GameObject[Def.BALL_PRODUCT_COUNT];
		for (int i = 0; i < effects.Length; i++) {
			effects[i] = Build.Obj("Effect" + i, ball.transform, false);
		}
		Build.Set(power, "_effects", effects);
		return power;
	}

	private static MapTools Map(Transform prefabs)
	{
		MapTools map = Build.Obj<MapTools>("Map");
		// One template per BGType value from 0 to BG_Bonus1, stored at the enum value and named
		// after it. A value added past BG_Bonus1 gets no template unless this bound moves. The
		// same rule holds for the lanes and Lane_Bonus1.
		GameObject[] bgs = new GameObject[(int)BGType.BG_Bonus1 + 1];
		for (int i = 0; i < bgs.Length; i++) {
			bgs[i] = Build.Obj(((BGType)i).ToString(), prefabs);
		}
		GameObject[] lanes = new GameObject[(int)LaneType.Lane_Bonus1 + 1];
		for (int i = 0; i < lanes.Length; i++) {
			lanes[i] = Build.Obj(((LaneType)i).ToString(), prefabs);
		}
		Build.Set(map, "_bgPrefabs", bgs);
		Build.Set(map, "_lanePrefabs", lanes);
		Build.Set(map, "_obstaclePrefab", Build.Obj("Obstacle", prefabs));
		Build.Set(map, "_speedUpPrefab", Build.Obj("SpeedUp", prefabs));
		return map;
	}

	/// <summary>The fly-over before each turn: from above the pins down the lane to behind the ball.</summary>
	private static CameraMove CamMove(Camera main)
	{
		CameraMove move = Build.Obj<CameraMove>("CameraMove");
		// Positions and angles pair by index. Yaw goes from 180 (at z 112, facing −z back over the
		// pins) through 270 to 360 (behind the ball, facing +z down the lane).
		Vector3[] positions = { new Vector3(0f, 6f, 112f), new Vector3(5f, 8f, 50f), new Vector3(0f, 2.5f, -5f) };
		Vector3[] angles = { new Vector3(25f, 180f, 0f), new Vector3(20f, 270f, 0f), new Vector3(6f, 360f, 0f) };
		move._bezierPoint = new GameObject[positions.Length];
		for (int i = 0; i < positions.Length; i++) {
			move._bezierPoint[i] = Build.Obj("CamPoint" + i, move.transform);
			move._bezierPoint[i].transform.position = positions[i];
			move._bezierPoint[i].transform.localEulerAngles = angles[i];
		}
		Build.Set(move, "_moveCam", main);
		return move;
	}

	// ---- the in-game UI ----

	private static void Ingame(Game game, Transform canvas, Transform prefabs, bool bonus)
	{
		UIIngame ui = Build.Obj<UIIngame>("IngameUI", canvas);
		Transform u = ui.transform;

		// These are score box templates under the inactive holder. Every board below shares this
		// one pair.
		GameObject box = FrameBox("FrameBox", prefabs, false);
		GameObject lastBox = FrameBox("FrameBoxLast", prefabs, true);
		ScoreUI stage = Build.Obj<ScoreUI>("StageUI", u, false);
		Build.Set(ui, "_stageUI", stage);
		// In the bonus scene this stays null, so PinStateNotice gets null for its gage.
		PerfectGageManager perfect = null;
		if (!bonus) {
			Build.Set(stage, "_myScoreManager", Board("MyScore", stage.transform, box, lastBox));
			Build.Set(stage, "_pinvisualizer", Visualizer(stage.transform));
			ScoreGage gage = Build.Obj<ScoreGage>("ScoreGage", stage.transform);
			Build.Set(gage, "_currentScore", Build.Obj<ScoreGagePosition>("Score", gage.transform));
			ScoreGagePosition[] stars = new ScoreGagePosition[3];
			for (int i = 0; i < stars.Length; i++) {
				stars[i] = Build.Obj<ScoreGagePosition>("Star" + (i + 1), gage.transform);
			}
			Build.Set(gage, "_scoreGageTarget", stars);
			Build.Set(stage, "_scoreGage", gage);
			perfect = Build.Obj<PerfectGageManager>("PerfectGage", stage.transform);
			Build.Set(perfect, "_imgTargetIcon", Img("Target", perfect.transform, false));
			Build.Set(perfect, "_perfectIcon", Build.Obj<Image>("PerfectIcon", prefabs).gameObject);
			Build.Set(stage, "_perfectGage", perfect);

			ScoreUI offline = Build.Obj<ScoreUI>("OfflineUI", u, false);
			Build.Set(offline, "_myScoreManager", Board("Player1Score", offline.transform, box, lastBox));
			Build.Set(offline, "_enemyScoreManager", Board("Player2Score", offline.transform, box, lastBox));
			Build.Set(offline, "_pinvisualizer", Visualizer(offline.transform));
			Build.Set(ui, "_offlineUI", offline);

			ScoreUI multi = Build.Obj<ScoreUI>("MultiUI", u, false);
			Build.Set(multi, "_myScoreManager", Board("MyScore", multi.transform, box, lastBox));
			Build.Set(multi, "_enemyScoreManager", Board("EnemyScore", multi.transform, box, lastBox));
			Build.Set(multi, "_pinvisualizer", Visualizer(multi.transform));
			Build.Obj<MultiInfoDataManager>("MultiInfo", multi.transform);
			MessageManager messages = Build.Obj<MessageManager>("MessageManager", multi.transform);
			Build.Set(messages, "_messageBox", Build.Obj<MessageBox>("MessageBox", prefabs).gameObject);
			Build.Set(ui, "_multiUI", multi);

			GameObject panel = Build.Obj("Messages", u, false);
			// Eight message buttons. Each sends its own index 0 to 7 as _messageType.
			for (int i = 0; i < 8; i++) {
				MessageButton send = Build.Obj<Button>("Message" + i, panel.transform).gameObject.AddComponent<MessageButton>();
				Build.Set(send, "_messageType", i);
				Build.Set(send, "_manager", messages);
				send.GetComponent<Button>().onClick.AddListener(send.OnClick);
			}
			Build.Button("Back", panel.transform, ui.showBoxSelectWithSound);
			Build.Set(ui, "_messageBox", panel);
		} else {
			ScoreUI hundred = Build.Obj<ScoreUI>("100PinUI", u, false);
			Build.Set(hundred, "_myScoreManager", Board("MyScore", hundred.transform, box, lastBox));
			Build.Set(ui, "_100PinUI", hundred);

			GameObject bonusUI = Build.Obj("BonusUI", u, false);
			BonusPinStateNoticeManager notice = Build.Obj<BonusPinStateNoticeManager>("BonusNotice", bonusUI.transform);
			GameObject panel = Build.Obj("Panel", notice.transform, false);
			Build.Set(notice, "_panel", panel);
			Build.Set(notice, "_txtPinCount", Build.Text("PinCount", panel.transform));
			Build.Set(notice, "_txtRewardChip", Build.Text("RewardChip", panel.transform));
			Build.Set(notice, "_txtBallCount", Build.Text("BallCount", panel.transform));
			Build.Set(ui, "_bonusUI", bonusUI);
			// The bonus scene still sets _messageBox, but to an empty inactive object.
			Build.Set(ui, "_messageBox", Build.Obj("Messages", u, false));
		}

		FrameNoticeManager frame = Build.Obj<FrameNoticeManager>("FrameNotice", u);
		GameObject normal = Build.Obj("Normal", frame.transform, false);
		Build.Set(frame, "_normal", normal);
		Build.Set(frame, "_numX0", Build.Obj<Image>("NumX0", normal.transform));
		Build.Set(frame, "_num0X", Build.Obj<Image>("Num0X", normal.transform));
		Build.Set(frame, "_bonus", Build.Obj("Ball", frame.transform, false));
		Build.Set(frame, "_lastFrame", Build.Obj("LastFrame", frame.transform, false));
		Build.Set(ui, "_frameNotice", frame);

		PinStateNoticeManager pinState = Build.Obj<PinStateNoticeManager>("PinStateNotice", u);
		foreach (string field in new string[] { "_bg", "_noticeText", "_strikeNumx0", "_strikeNum0x", "_noticeTextStrike", "_pinCount" }) {
			// Each object is named after its field without the leading underscore, so _bg gives
			// bg.
			Build.Set(pinState, field, Img(field.Substring(1), pinState.transform, false));
		}
		Build.Set(pinState, "_perfectGage", perfect);
		Build.Set(ui, "_pinStateNotice", pinState);

		TurnNoticeManager turn = Build.Obj<TurnNoticeManager>("TurnNotice", u);
		Build.Set(turn, "_multi", Build.Obj("Multi", turn.transform, false));
		GameObject offlineTurn = Build.Obj("Offline", turn.transform, false);
		Build.Set(turn, "_offline", offlineTurn);
		Build.Set(turn, "_playerText", Build.Text("Player", offlineTurn.transform));
		Build.Button("Start", offlineTurn.transform, turn.OnClick);
		Build.Set(ui, "_turnNotice", turn);

		StageAlert alert = Build.Obj<StageAlert>("StageAlert", u, false);
		GameObject stageAlert = Build.Obj("Stage", alert.transform, false);
		Build.Set(alert, "_stageAlert", stageAlert);
		Build.Set(alert, "_stageText", Build.Text("StageNumber", stageAlert.transform));
		Build.Set(alert, "_bonusAlert", Build.Obj("Bonus", alert.transform, false));
		Build.Set(alert, "_100PinAlert", Build.Obj("100Pin", alert.transform, false));
		Build.Set(ui, "_stageAlert", alert);

		ui._tutorialPopup = Build.Obj<TutorialPopup>("Tutorial", u, false);
		Build.Set(ui, "_imgControlDisabled", Img("ControlDisabled", u, false));

		Build.Set(ui, "_btnPause", Build.Button("Pause", u, ui.pause).gameObject);
		Build.Set(ui, "_btnCamSkip", Build.Button("CamSkip", u, ui.skipCamMove, false).gameObject);
		Build.Set(ui, "_itemBoxButon", Build.Button("ItemBox", u, ui.showItemBox).gameObject);
		Build.Set(ui, "_ballSelectButton", Build.Button("Ball", u, ui.showBallChange).gameObject);
		Build.Set(ui, "_macroButton", Build.Button("Macro", u, ui.showMessageBox).gameObject);
		Build.Set(ui, "_itemBox", Items(ui).gameObject);

		MultiTimer timer = Build.Obj<MultiTimer>("Timer", u, false);
		Build.Set(timer, "_alertUI", Build.Obj("TimeAlert", timer.transform, false));
		Build.Set(timer, "_txtTime", Build.Text("Time", timer.transform));
		Build.Set(game, "_multiTimer", timer);
	}

	private static GameObject FrameBox(string name, Transform prefabs, bool last)
	{
		FrameScoreBox box = Build.Obj<FrameScoreBox>(name, prefabs);
		Build.Set(box, "_frame", Build.Text("Frame", box.transform));
		Build.Set(box, "_score1", Build.Text("Score1", box.transform));
		Build.Set(box, "_score2", Build.Text("Score2", box.transform));
		if (last) {
			// Only the last frame's box has a third score, for the tenth frame's third ball.
			Build.Set(box, "_score3", Build.Text("Score3", box.transform));
		}
		Build.Set(box, "_frameScore", Build.Text("FrameScore", box.transform));
		return box.gameObject;
	}

	private static ScoreBoardManager Board(string name, Transform parent, GameObject box, GameObject lastBox)
	{
		ScoreBoardManager board = Build.Obj<ScoreBoardManager>(name, parent);
		// The _1 and _2 fields take the same template, as do the two last-frame fields.
		Build.Set(board, "_frameBox_1", box);
		Build.Set(board, "_frameBox_2", box);
		Build.Set(board, "_frameBoxLast_1", lastBox);
		Build.Set(board, "_frameBoxLast_2", lastBox);
		Build.Set(board, "_content", (RectTransform)Build.Obj("Content", board.transform).transform);
		// The total label starts as "0".
		Build.Set(board, "_totalScoreLabel", Build.Text("Total", board.transform, "0"));
		return board;
	}

	/// <summary>Ten pin icons, hidden until a pin is down.</summary>
	private static PinVisualizer Visualizer(Transform parent)
	{
		PinVisualizer visualizer = Build.Obj<PinVisualizer>("PinVisualizer", parent);
		Image[] pins = new Image[10];
		for (int i = 0; i < pins.Length; i++) {
			pins[i] = Img("Pin" + (i + 1), visualizer.transform, false);
		}
		Build.Set(visualizer, "_pins", pins);
		return visualizer;
	}

	/// <summary>The item panel: five boxes (Item0-Item4, Def.ITEM_TYPE order), their hints and the diamond purchase.</summary>
	private static ItemBoxManager Items(UIIngame ui)
	{
		ItemBoxManager items = Build.Obj<ItemBoxManager>("Items", ui.transform, false);
		ItemDescription description = Build.Obj<ItemDescription>("ItemDescription", items.transform, false);
		Build.Set(description, "_itemDescription", Build.Text("Text", description.transform));
		ItemPurchase purchase = Build.Obj<ItemPurchase>("ItemPurchase", items.transform, false);
		Build.Set(purchase, "_priceText", Build.Text("Price", purchase.transform));
		Build.Button("Buy", purchase.transform, purchase.OnClick);
		Build.Button("Cancel", purchase.transform, purchase.close);

		ItemBox[] boxes = new ItemBox[5];
		for (int i = 0; i < boxes.Length; i++) {
			Button button = Build.Obj<Button>("Item" + i, items.transform);
			ItemBox box = boxes[i] = button.gameObject.AddComponent<ItemBox>();
			button.onClick.AddListener(box.useItem);
			box._itemType = (Def.ITEM_TYPE)i;
			Build.Set(box, "_button", button);
			Build.Set(box, "_count", Build.Text("Count", button.transform));
			// ITEM_PRICES must hold at least as many prices as there are boxes. A sixth box would
			// index past it.
			Build.Set(box, "_price", ITEM_PRICES[i]);
			Build.Set(box, "_manager", items);
			Build.Set(box, "_itemDescription", description);
			// Description ids run 101 to 105, following the item index.
			Build.Set(box, "_descriptionId", 101 + i);
			Build.Set(box, "_itemPurchase", purchase);
			Build.Set(box, "_imgHint", Build.Button("Hint" + i, button.transform, box.showDiscription).gameObject.AddComponent<Image>());
		}
		Build.Set(items, "_itemBoxList", boxes);
		Build.Set(items, "_descriptionPopup", description);
		Build.Set(items, "_purchasePopup", purchase);
		Build.Button("Back", items.transform, ui.showBoxSelectWithSound);
		return items;
	}

	// ---- popups ----

	private static void AddPausePopup(Transform canvas)
	{
		PausePopup popup = Popups.Popup<PausePopup>("PausePopup", canvas);
		Transform t = popup.transform;
		Build.Button("Continue", t, popup.continueGame);
		Build.Set(popup, "_retryBtn", Build.Button("Retry", t, popup.retry));
		Build.Button("Main", t, popup.gotoMain);
		Build.Set(popup, "_soundBtn", Build.Button("Sound", t, popup.setSound).gameObject.AddComponent<Image>());
		Build.Button("Control", t, popup.showControl);
	}

	private static void AddContinuePopup(Transform canvas)
	{
		ContinuePopup popup = Popups.Popup<ContinuePopup>("ContinuePopup", canvas);
		Build.Set(popup, "_txtDescription", Build.Text("Description", popup.transform));
		Build.Set(popup, "_txtPrice", Build.Text("Price", popup.transform));
		Build.Button("Yes", popup.transform, popup.continueGame);
		Build.Button("No", popup.transform, popup.cancelContinue);
	}

	/// <summary>The result popup: one panel per mode (each holding its result manager, which runs as the panel shows) and the bottom buttons.</summary>
	private static void AddGameOverPopup(Transform canvas, bool bonus)
	{
		GameoverPopup popup = Popups.Popup<GameoverPopup>("GameOverPopup", canvas);
		Transform t = popup.transform;
		if (!bonus) {
			ResultStage(popup, Panel(popup, "_stage", "StageResult"));
			Results(popup, Panel(popup, "_offline", "OfflineResult").AddComponent<ResultOfflineManager>(), true);
			Results(popup, Panel(popup, "_multi", "MultiResult").AddComponent<ResultMultiManager>(), false);
			Results(popup, Panel(popup, "_multiKor", "MultiKorResult").AddComponent<ResultMultiKorManager>(), false);
		} else {
			Results(popup, Panel(popup, "_bonus", "BonusResult").AddComponent<ResultBonusManager>(), true);
			Results(popup, Panel(popup, "_100Pin", "100PinResult").AddComponent<ResultHundredPinManager>(), true);
		}

		GameObject withNext = Panel(popup, "_bottomWithNext", "BottomWithNext");
		Build.Set(popup, "_retryBtn", Build.Button("Retry", withNext.transform, popup.retry));
		Build.Button("Main", withNext.transform, popup.gotoMain);
		Button next = Build.Button("Next", withNext.transform, popup.next);
		if (!bonus) {
			// Found by name: ResultStage put its manager on the StageResult panel, a direct child
			// of the popup. That panel exists only in the game scene, and this line must run after
			// ResultStage.
			Build.Set(t.Find("StageResult").GetComponent<ResultStageManager>(), "_nextButton", next);
		}
		GameObject withoutNext = Panel(popup, "_bottomWithoutNext", "Bottom");
		// This panel's Retry is kept in _multiRetry as an Image, not as a Button.
		Build.Set(popup, "_multiRetry", Build.Button("Retry", withoutNext.transform, popup.retry).gameObject.AddComponent<Image>());
		Build.Button("Main", withoutNext.transform, popup.gotoMain);

		GameObject review = Panel(popup, "_reviewPopup", "ReviewPopup");
		Build.Set(popup, "_txtReview", Build.Text("Text", review.transform));
		Build.Button("Review", review.transform, popup.review);
		Build.Button("CloseReview", review.transform, popup.closeReview);
	}

	/// <summary>An inactive panel of the popup, set as its field.</summary>
	private static GameObject Panel(MonoBehaviour owner, string field, string name)
	{
		GameObject panel = Build.Obj(name, owner.transform, false);
		Build.Set(owner, field, panel);
		return panel;
	}

	private static void ResultStage(GameoverPopup popup, GameObject panel)
	{
		ResultStageManager result = panel.AddComponent<ResultStageManager>();
		Transform t = panel.transform;
		Build.Set(result, "_stageResult", Build.Text("StageResult", t));
		Build.Set(result, "_totalScore", Build.Text("TotalScore", t));
		Build.Set(result, "_bestScore", Build.Text("BestScore", t));
		Build.Set(result, "_highGame", Img("HighGame", t, false));
		ResultStarController[] stars = new ResultStarController[3];
		for (int i = 0; i < stars.Length; i++) {
			stars[i] = Star("Star" + (i + 1), t);
		}
		Build.Set(result, "_starImage", stars);
		Build.Set(result, "_perfectImage", Star("Perfect", t));
		// The reward line, which the one-time bonus reward of levels 5 and 10 replaces.
		GameObject reward = Build.Obj("Reward", t);
		Build.Set(result, "_panel", reward);
		Build.Set(result, "_rewardIcon", Img("RewardIcon", reward.transform, false));
		Build.Set(result, "_rewardText", Build.Text("Reward", reward.transform));
		Build.Set(result, "_requireScore", Build.Text("RequireScore", reward.transform));
		GameObject bonusPanel = Build.Obj("BonusReward", panel.transform, false);
		Build.Set(result, "_bonusPanel", bonusPanel);
		Build.Set(result, "_bonusReward", Build.Text("BonusReward", bonusPanel.transform));
		Results(popup, result, true);
	}

	/// <summary>A star that pops in: its image hidden until its turn.</summary>
	private static ResultStarController Star(string name, Transform parent)
	{
		ResultStarController star = Build.Obj<ResultStarController>(name, parent);
		Build.Set(star, "_image", Img("Image", star.transform, false));
		return star;
	}

	/// <summary>A result panel's share button and (with rewardAd) its reward-ad button, wired to the popup's handlers.</summary>
	private static void Results(GameoverPopup popup, MonoBehaviour result, bool rewardAd)
	{
		Build.Set(result, "_btnShare", Build.Button("Share", result.transform, popup.share).gameObject);
		if (rewardAd) {
			Button ad = Build.Obj<Button>("RewardAd", result.transform);
			ad.gameObject.AddComponent<Image>();
			// The lambda hands the handler the button that was clicked.
			ad.onClick.AddListener(() => popup.showRewardAd(ad));
			Build.Set(result, "_btnRewardAd", ad);
		}
	}

	private static Image Img(string name, Transform parent, bool enabled)
	{
		Image image = Build.Obj<Image>(name, parent);
		// Only the Image component is switched. Its GameObject stays active.
		image.enabled = enabled;
		return image;
	}
}
