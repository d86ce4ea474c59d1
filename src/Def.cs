/*
 * Holds the game's shared constants and enums, read through the class name: save file names,
 * gameplay tuning values, player and result codes, scene, UI and popup names, store product
 * indices and analytics labels. Other code matches these values directly, such as PLAYER_MULTI in
 * the multiplayer turn check and ITEM_TYPE for decoded enemy items.
 */
using UnityEngine;

public class Def : MonoBehaviour {

	/// <summary>
	/// 패키지 명칭.
	/// </summary>
	public const string PACKAGE_NAME = "com.velrovo.bowling";

	/// <summary>
	/// 인앱 가격 버튼.
	/// </summary>
	public const string INAPP_PRICE = "BUY";

	/// <summary>
	/// 로컬 일반 게임 데이터.
	/// </summary>
	public const string SAVE_DATA = "/player.dat";

	/// <summary>
	/// 스테이지 임시 데이터.
	/// </summary>
	public const string TEMP_DATA_STAGE = "/temp_stage.dat";

	/// <summary>
	/// 대전 임시 데이터.
	/// </summary>
	public const string TEMP_DATA_OFFLINE = "/temp_offline.dat";


	public const float EXPLOSIVE_FORCE_REPLAY = 1000f;

	public const float PIN_CLEAR_ROTATE = 45f;

	public const float PIN_CLEAR_DISTANCE = 0.2f;

	/// <summary>
	/// 볼링공 상품 수.
	/// </summary>
	public const int BALL_PRODUCT_COUNT = 10;

	public const int MULTI_UNLOCK_STAGE = 1;
	
	public const float BALL_SIZE_DEFAULT = 1f;
	
	public const float BALL_SIZE_BIG = 1.5f;

	public const float BALL_X_LIMIT = 3.5f;

	public const float BACKSWING_TIME = 0.5f;

	public const float BALL_THROW_TIME_LIMIT = 20f;

	public const float BALL_THROW_ALERT_TIME = 5f;

	public const float PIN_SIZE_DEFAULT = 1f;

	public const float PIN_SIZE_BIG = 1.5f;

	/// <summary>
	/// Player codes stored in GameManager.startPlayer; Adapter.gamestart picks PLAYER_1 when the
	/// local side starts and PLAYER_MULTI otherwise, and compares Game.currentPlayer with
	/// PLAYER_MULTI.
	/// </summary>
	public const int PLAYER_1 = 1;

	public const int PLAYER_2 = 2;

	public const int PLAYER_MULTI = 4;
	
	public const int NORMAL_ROUND = 2;

	/// <summary>
	/// Result codes whose sign gives the outcome: positive win, negative loss, zero draw.
	/// </summary>
	public const int WIN = 1;

	public const int LOSE = -1;

	public const int DRAW = 0;
	
	public enum PAY_TYPE {
		DIAMOND = 0,
		GOLD = 1,
		INAPP = 2,
	}

	/// <summary>
	/// Adapter casts an opponent's first payload byte to this enum and treats any value outside 0
	/// to 3 as GHOST_BALL.
	/// </summary>
	public enum ITEM_TYPE {
		SIZE_UP = 0,
		NO_GUTTER = 1,
		BONUS_PIN = 2,
		TWIN_BALL = 3,
		GHOST_BALL = 4
	}

	/// <summary>
	/// SCENE_GAME has the same text as the literal Adapter.gamestart passes to changeScene.
	/// </summary>
	public const string SCENE_MAIN = "MainScene";
	public const string SCENE_STAGE = "StageScene";
	public const string SCENE_GAME = "GameScene";
	public const string SCENE_BONUS = "BonusScene";
	public const string SCENE_MORE = "MoreScene";

	public const string SCENE_AGREE = "AgreeScene";

	public const string SCENE_GDPR = "GdprScene";

	/// <summary>
	/// Separate variant names exist for the profile and setting screens alongside the plain ones.
	/// </summary>
	public const string UI_MAINMENU = "MainMenuUI";
	public const string UI_PROFILE = "ProfileUI";
	public const string UI_PROFILE_TIZEN = "Profile_Tizen_UI";
	public const string UI_STAGESELECT = "StageSelectUI";
	public const string UI_INGAME = "IngameUI";
	public const string UI_MOREGAMES = "MoreSceneUI";

	public const string POPUP_GAMEOVER = "GameOverPopup";
	public const string POPUP_PAUSE = "PausePopup";
	public const string POPUP_SHOP = "ShopPopup";
	public const string POPUP_SHOP_DIAMOND = "DiamondPopup";
	public const string POPUP_SHOP_GOLD = "GoldPopup";
	public const string POPUP_SHOP_BALL = "BallPopup";
	public const string POPUP_QUIT = "QuitPopup";
	public const string POPUP_SETTING = "SettingPopup";
	public const string POPUP_SETTING_TIZEN = "SettingPopup_Tizen";
	public const string POPUP_BETTING = "BettingPopup";
	public const string POPUP_MULTI_START = "MultiStartPopup";
	public const string POPUP_MULTI_START_KOR = "KorMultiStartPopup";
	public const string POPUP_CONTINUE = "ContinuePopup";
	public const string POPUP_ALERT = "AlertPopup";
	public const string POPUP_CHOICE = "ChoicePopup";
	public const string POPUP_SLIDE = "SlidePopup";
	public const string POPUP_CROSS = "CrossPopup";
	public const string POPUP_SPECIAL = "SpecialPopup";
	public const string POPUP_ATTENDANCE = "AttendancePopup";

	public const string POPUP_GDPR = "GdprPopup";

	/// <summary>
	/// Lane bounds along x, inside the wider BALL_X_LIMIT of 3.5.
	/// </summary>
	public const float LANE_X_MIN = -2f;
	public const float LANE_X_MAX = 2f;

	public const int MAX_STAGE = 1000;

	public const float INTERSTITIAL_DELAY = 0.4f;

	//구글 플레이 게임 및 업적 아이디들.
	public const string ACHI_STAR_600 = "YOUR_ACHIEVEMENT_ID_STAR_600";
	public const string ACHI_STAR_900 = "YOUR_ACHIEVEMENT_ID_STAR_900";
	public const string ACHI_STAR_1200 = "YOUR_ACHIEVEMENT_ID_STAR_1200";
	public const string ACHI_CHIP_100M = "YOUR_ACHIEVEMENT_ID_CHIP_100M";
	public const string ACHI_CHIP_5B = "YOUR_ACHIEVEMENT_ID_CHIP_5B";
	public const string ACHI_WIN_500 = "YOUR_ACHIEVEMENT_ID_WIN_500";
	public const string ACHI_LOSE_100 = "YOUR_ACHIEVEMENT_ID_LOSE_100";
	public const string ACHI_STRIKE_1000 = "YOUR_ACHIEVEMENT_ID_STRIKE_1000";
	public const string ACHI_SPARE_1000 = "YOUR_ACHIEVEMENT_ID_SPARE_1000";
	public const string ACHI_PERFECT_1000 = "YOUR_ACHIEVEMENT_ID_PERFECT_1000";
	public const string LEADER_STAGE = "YOUR_LEADERBOARD_ID_STAGE";
	public const string LEADER_MULTI = "YOUR_LEADERBOARD_ID_MULTI";
	public const string LEADER_STRIKE = "YOUR_LEADERBOARD_ID_STRIKE";
	public const string LEADER_SPARE = "YOUR_LEADERBOARD_ID_SPARE";

	//인앱 상품 번호.
	public const int INAPP_DIA_3000				= 0;
	/// <summary>
	/// Product indices 0 to 8, matching the nine price slots in GameManager and the cases of
	/// rewardInappPurchase.
	/// </summary>
	public const int INAPP_DIA_5000				= 1;
	public const int INAPP_DIA_10000			= 2;
	public const int INAPP_DIA_30000			= 3;
	public const int INAPP_DIA_50000			= 4;
	public const int INAPP_DIA_100000			= 5;
	public const int INAPP_PACK_10000			= 6;
	public const int INAPP_PACK_30000			= 7;
	public const int INAPP_PACK_50000			= 8;


	// 광고 로그 내용
	public const string SCREEN_CI = "INTRO";
	public const string SCREEN_MAIN = "MAIN";
	public const string SCREEN_STAGE = "STAGE";
	public const string SCREEN_MULTI = "MULTI";
	public const string SCREEN_OFFLINE = "OFFLINE";
	public const string SCREEN_100PIN = "100PIN";

	public const string CATEGORY_MORE = "MOREGAME";

	public const string CATEGORY_MAIN = "MAINMENU";

	public const string CATEGORY_SIDE = "SIDEBAR";

	public const string CATEGORY_DEVPAGE = "GVELROVOLINK";

	public const string CATEGORY_CROSS_PUSH = "PUSH_CROSS";

	public const string CATEGORY_CROSS_NOTI = "NOTI_CROSS";

	public const string ACTION_SELECT = "SELECT";
	public const string ACTION_SHOW = "SHOW";
	public const string ACTION_VIEW = "VIEW";
	public const string ACTION_CLICK = "CLICK";

	public const string LABEL_CROSS = "REVIEW";

	public const string LABEL_MORE_MOREGAME = "MORE_MOREGAME";

	public const string LABEL_MAIN_MULTIPLAY = "MAIN_MULTIPLAY";
	public const string LABEL_MAIN_ACHIEVEMENT = "MAIN_ACHIEVEMENTS";
	public const string LABEL_MAIN_LEADERBOARD = "MAIN_LEADERBOARDS";
	public const string LABEL_MAIN_CROSSBANNER = "CROSSBANNER";
	public const string LABEL_MAIN_CALLHOME = "CALLHOME";

	/// <summary>
	/// LABEL_MAIN_MOREGAME, LABEL_MAIN_END_MOREGAME and LABEL_MAIN_CALLHOME share one value, so
	/// events logged with them cannot be told apart; LABEL_MAIN_REVIEW likewise equals LABEL_CROSS.
	/// </summary>
	public const string LABEL_MAIN_MOREGAME = "CALLHOME";
	public const string LABEL_MAIN_SHARE = "SHARED";
	public const string LABEL_MAIN_FACEBOOK = "FACEBOOK";
	public const string LABEL_MAIN_YOUTUBE = "YOUTUBE";
	public const string LABEL_MAIN_REVIEW = "REVIEW";
	public const string LABEL_MAIN_GOOGLEGAME = "GOOGLEGAME";
	public const string LABEL_MAIN_END_MOREGAME = "CALLHOME";

	public const string LABEL_SIDE_MULTIPLAY = "SIDE_MULTIPLAY";
	public const string LABEL_SIDE_ACHIEVEMENT = "SIDE_ACHIEVEMENTS";
	public const string LABEL_SIDE_LEADERBOARDS = "SIDE_LEADERBOARDS";
	public const string LABEL_SIDE_INVITE = "INVITEFRIEND";
	public const string LABEL_SIDE_INVITE_ACCEPT = "INVITATION";
}
