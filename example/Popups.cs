// Host part: the popups every scene holds (the main menu's, the shop's and the ones the in-game UI of
// both game scenes opens), made in code as the scenes' prefabs would hold them. UIManager finds them
// by object name; each starts inactive under the canvas.
using UnityEngine;
using UnityEngine.UI;

public static class Popups
{
	/// <summary>Builds the shared popups as inactive children of canvas.</summary>
	public static void AddCommon(Transform canvas)
	{
		AddChoice(canvas);
		AddAlert(canvas);
		AddQuit(canvas);
		AddSetting(canvas);
		AddGdpr(canvas);
		AddSlide(canvas);
		AddBetting(canvas);
		AddShop(canvas);

		// The in-game shop popups (UIIngame's ball button, the in-game ChipButton/DiamondButton and
		// ChoicePopup's in-game purchase modes open them by name): plain popups of shop rows.
		UIScreen diamond = Popup<UIScreen>("DiamondPopup", canvas);
		DiamondRows(diamond.transform, true);
		Close(diamond);
		UIScreen gold = Popup<UIScreen>("GoldPopup", canvas);
		GoldRows(gold.transform, true);
		Close(gold);
		UIScreen ball = Popup<UIScreen>("BallPopup", canvas);
		BallRows(ball.transform, true);
		Close(ball);
	}

	/// <summary>An inactive popup object holding its screen, marked as a popup.</summary>
	public static T Popup<T>(string name, Transform canvas) where T : UIScreen
	{
		T popup = Build.Obj<T>(name, canvas, false);
		Build.Set(popup, "_isPopup", true);
		return popup;
	}

	private static void Close(UIScreen popup)
	{
		Build.Button("Close", popup.transform, popup.close);
	}

	private static void AddChoice(Transform canvas)
	{
		ChoicePopup popup = Popup<ChoicePopup>("ChoicePopup", canvas);
		Build.Set(popup, "_descriptionText", Build.Text("Description", popup.transform));
		Build.Button("Ok", popup.transform, popup.OnClick);
		Build.Button("Cancel", popup.transform, popup.close);
	}

	private static void AddAlert(Transform canvas)
	{
		AlertPopup popup = Popup<AlertPopup>("AlertPopup", canvas);
		Build.Set(popup, "_text", Build.Text("Text", popup.transform));
		Build.Button("Ok", popup.transform, popup.cancel);
	}

	private static void AddQuit(Transform canvas)
	{
		QuitPopup popup = Popup<QuitPopup>("QuitPopup", canvas);
		Build.Set(popup, "_description", Build.Text("Description", popup.transform));
		Build.Button("Quit", popup.transform, popup.quitApplication);
		Build.Set(popup, "_btnMore", Build.Button("More", popup.transform, popup.showMoreGames).gameObject);
		Close(popup);
	}

	private static void AddSetting(Transform canvas)
	{
		SettingPopup popup = Popup<SettingPopup>("SettingPopup", canvas);
		Transform t = popup.transform;
		Build.Set(popup, "_uuid", Build.Text("Uuid", t));
		Build.Set(popup, "_txtVersion", Build.Text("Version", t));
		Build.Set(popup, "_soundImage", Build.Button("Sound", t, popup.setSound).gameObject.AddComponent<Image>());
		Build.Set(popup, "_pushImage", Build.Button("Push", t, popup.setPush).gameObject.AddComponent<Image>());
		Build.Button("Review", t, popup.showReview);
		Build.Button("Facebook", t, popup.showFacebook);
		Build.Button("Reward", t, popup.getReward);
		Build.Set(popup, "_btnGdpr", Build.Button("Gdpr", t, popup.showGdprPopup).gameObject);
		Close(popup);
	}

	/// <summary>The main menu's own popups: the package offer (package 1 below 50 cleared stages, else
	/// package 3) and the day's attendance gift.</summary>
	public static void AddMain(Transform canvas)
	{
		SpecialShopPopup special = Popup<SpecialShopPopup>(Def.POPUP_SPECIAL, canvas);
		Build.Set(special, "_package1", Build.Obj("Package1", special.transform));
		Build.Set(special, "_package3", Build.Obj("Package3", special.transform));
		Build.Set(special, "_txtPrice", Build.Text("Price", special.transform));
		Build.Button("Buy", special.transform, special.OnClick);
		Close(special);
		Close(Popup<AttendancePopup>(Def.POPUP_ATTENDANCE, canvas));
	}

	// The consent options belong to the GDPR SDK, which is not here: the popup only closes.
	private static void AddGdpr(Transform canvas)
	{
		Close(Popup<UIScreen>("GdprPopup", canvas));
	}

	private static void AddSlide(Transform canvas)
	{
		SlidePopup popup = Popup<SlidePopup>("SlidePopup", canvas);
		GameObject panel = Build.Obj("Panel", popup.transform);
		((RectTransform)panel.transform).sizeDelta = new Vector2(400f, 1280f);
		Build.Set(popup, "_panel", (RectTransform)panel.transform);
		Transform t = panel.transform;
		Build.Set(popup, "_imgMulti", Build.Button("Multi", t, popup.multiplay).gameObject.AddComponent<Image>());
		Build.Set(popup, "_imgAchi", Build.Button("Achievements", t, popup.showAchievement).gameObject.AddComponent<Image>());
		Build.Set(popup, "_imgLeader", Build.Button("Leaderboards", t, popup.showLeaderboards).gameObject.AddComponent<Image>());
		Build.Set(popup, "_imgInvite", Build.Button("Invite", t, popup.showInvite).gameObject.AddComponent<Image>());
		Build.Set(popup, "_imgInvitation", Build.Button("Invitation", t, popup.showInvitation).gameObject.AddComponent<Image>());
		Build.Set(popup, "_imgSignin", Build.Button("SignIn", t, popup.signIn).gameObject.AddComponent<Image>());
		Build.Button("Close", t, popup.closePopup);
	}

	// Stakes in gold; BettingPopup gathers its BettingButtons when it first wakes.
	private static readonly int[] BETS = { 1000, 5000, 10000, 50000 };

	private static void AddBetting(Transform canvas)
	{
		BettingPopup popup = Popup<BettingPopup>("BettingPopup", canvas);
		Build.Set(popup, "_txtTitle", Build.Text("Title", popup.transform));
		for (int i = 0; i < BETS.Length; i++) {
			Button button = Build.Obj<Button>("Bet" + i, popup.transform);
			BettingButton bet = button.gameObject.AddComponent<BettingButton>();
			Build.Set(bet, "_image", button.gameObject.AddComponent<Image>());
			Build.Set(bet, "_bettingPrice", BETS[i]);
			Build.Set(bet, "_bettingText", Build.Text("Price", button.transform));
			button.onClick.AddListener(bet.onClick);
		}
		Close(popup);
	}

	private static void AddShop(Transform canvas)
	{
		ShopPopup popup = Popup<ShopPopup>("ShopPopup", canvas);
		Transform t = popup.transform;
		Build.Set(popup, "_imgDiamondTap", Build.Button("TabDiamond", t, popup.showDiamond).gameObject.AddComponent<Image>());
		Build.Set(popup, "_imgGoldTap", Build.Button("TabGold", t, popup.showGold).gameObject.AddComponent<Image>());
		Build.Set(popup, "_imgBallTap", Build.Button("TabBall", t, popup.showBall).gameObject.AddComponent<Image>());
		Build.Set(popup, "_imgItemTap", Build.Button("TabItem", t, popup.showItem).gameObject.AddComponent<Image>());

		GameObject diamondPanel = Build.Obj("DiamondPanel", t);
		DiamondRows(diamondPanel.transform, false);
		GameObject goldPanel = Build.Obj("GoldPanel", t);
		GoldRows(goldPanel.transform, false);
		GameObject ballPanel = Build.Obj("BallPanel", t);
		BallRows(ballPanel.transform, false);
		GameObject itemPanel = Build.Obj("ItemPanel", t);
		ItemRows(itemPanel.transform);
		Build.Set(popup, "_diamondPanel", diamondPanel);
		Build.Set(popup, "_goldPanel", goldPanel);
		Build.Set(popup, "_ballPanel", ballPanel);
		Build.Set(popup, "_itemPanel", itemPanel);

		// The special offer inside the shop: nothing in the code opens it, so it stays hidden.
		GameObject special = Build.Obj("Special", t, false);
		Build.Set(popup, "_specialPopup", special);
		Build.Set(popup, "_specialPrice", Build.Text("Price", special.transform));
		Build.Button("BuySpecial", special.transform, popup.buySpecial);
		Build.Button("CloseSpecial", special.transform, popup.closeSpecialPopup);
		Close(popup);
	}

	/// <summary>In-app diamond products 0-5 (_price is the product number, names 200 + it).</summary>
	private static void DiamondRows(Transform parent, bool ingame)
	{
		for (int i = Def.INAPP_DIA_3000; i <= Def.INAPP_DIA_100000; i++) {
			ShopRow("BuyDiamond" + i, parent, ingame, 200 + i, ShopButton.ButtonType.DIAMOND, 0, i, Def.PAY_TYPE.INAPP);
		}
	}

	// Gold bought with diamonds: price in diamonds, reward in gold.
	private static readonly int[,] GOLD = { { 10, 10000 }, { 50, 55000 }, { 100, 120000 } };

	private static void GoldRows(Transform parent, bool ingame)
	{
		for (int i = 0; i < GOLD.GetLength(0); i++) {
			ShopRow("BuyGold" + i, parent, ingame, 210, ShopButton.ButtonType.GOLD, GOLD[i, 1], GOLD[i, 0], Def.PAY_TYPE.DIAMOND);
		}
	}

	// The five items, in Def.ITEM_TYPE order, one each for gold.
	private static readonly string[] ITEMS = { "SizeUp", "NoGutter", "BonusPin", "TwinBall", "GhostBall" };

	private static void ItemRows(Transform parent)
	{
		for (int i = 0; i < ITEMS.Length; i++) {
			ShopRow("Buy" + ITEMS[i], parent, false, 211 + i, ShopButton.ButtonType.SIZE_UP + i, 1, 1000, Def.PAY_TYPE.GOLD);
		}
	}

	private static void ShopRow(string name, Transform parent, bool ingame, int nameId, ShopButton.ButtonType type, int reward, int price, Def.PAY_TYPE payType)
	{
		Button button = Build.Obj<Button>(name, parent);
		ShopButton shop = button.gameObject.AddComponent<ShopButton>();
		Build.Set(shop, "_isIngameButton", ingame);
		Build.Set(shop, "_txtName", Build.Text("Name", button.transform));
		Build.Set(shop, "_nameId", nameId);
		Build.Set(shop, "_txtPrice", Build.Text("Price", button.transform));
		Build.Set(shop, "_buttonType", type);
		Build.Set(shop, "_reward", reward);
		Build.Set(shop, "_price", price);
		Build.Set(shop, "_payType", payType);
		button.onClick.AddListener(shop.OnClick);
	}

	/// <summary>The balls for gold (ball 0 is the default one, owned): a buy and an equip button each.</summary>
	private static void BallRows(Transform parent, bool ingame)
	{
		for (int i = 0; i < Def.BALL_PRODUCT_COUNT; i++) {
			BallButton ball = Build.Obj<BallButton>("Ball" + i, parent);
			Button buy = Build.Button("BuyBall" + i, ball.transform, ball.purchaseBall);
			Button equip = Build.Button("EquipBall" + i, ball.transform, ball.equipBall);
			Build.Set(ball, "_isIngameButton", ingame);
			Build.Set(ball, "_btnBuy", buy.gameObject);
			Build.Set(ball, "_btnOwned", equip.gameObject);
			Build.Set(ball, "_txtPrice", Build.Text("Price", buy.transform));
			Build.Set(ball, "_txtOwned", Build.Text("Owned", equip.transform));
			Build.Set(ball, "_price", i * 1000);
			Build.Set(ball, "_ballIndex", i);
		}
	}
}
