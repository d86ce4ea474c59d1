/*
 * Main menu screen. It registers itself with UIManager, plays the menu music, and routes each menu
 * button to a scene change, a popup or a message sent through Adapter. OnEnable refreshes
 * per-visit state: the localized title, which of two social buttons shows (alternating on each
 * enable), one-time and daily popups, and the locked or unlocked look of the multiplayer button.
 * Mode buttons write GameManager state such as gameMode and isBonusStage before changing scene.
 * The stage and offline modes first check for a saved temporary file and offer to continue it.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;

public class UIMain : UIScreen
{
	[SerializeField]
	private GameObject _mainmenu;
	[SerializeField]
	private GameObject _mainmeni_tizen;
	[SerializeField]
    private GameObject _btnClose;
    [SerializeField]
    private RectTransform _btnFacebook;
	[SerializeField]
	private RectTransform _btnYoutube;
	[SerializeField]
	private RectTransform _btnShare;
	[SerializeField]
	private RectTransform _btnReview;
	[SerializeField]
    private GameObject _btnSlide;
    [SerializeField]
    private AudioClip _bgm;

	[SerializeField]
	private Image _imgTitle;
	[SerializeField]
	private Sprite _sprTitleEn;
	[SerializeField]
	private Sprite _sprTitleKo;
	[SerializeField]
	private Sprite _sprTitleJa;

	[SerializeField]
	private Image _btnMulti;
	[SerializeField]
	private Image _labelMultiLock;
	[SerializeField]
	private Sprite _sprMultiLock;
	[SerializeField]
	private Sprite _sprMultiUnlock;

	[SerializeField]
    private Button _btnReward;

	void Awake()
	{
		// Registered under the name that other screens pass to showScreen, for example
		// UIProfile.gotoMain.
		UIManager.Instance.registScreen("MainMenuUI", this);

        SoundManager.PlayBGM(_bgm);

		_mainmenu.SetActive(true);
		_mainmeni_tizen.SetActive(false);

		// Share sits on the left. Facebook and YouTube share one slot on the right, and OnEnable
		// shows only one of them.
		_btnShare.anchoredPosition = new Vector2(-100.0f, 60.0f);
		_btnFacebook.anchoredPosition = new Vector2(100.0f, 60.0f);
		_btnYoutube.anchoredPosition = new Vector2(100.0f, 60.0f);

		_btnReview.gameObject.SetActive(false);

        // The reward button starts interactable only if an ad is already reported ready.
        _btnReward.interactable = GameManager.Instance.isRewardAdReady;
	}

	void OnEnable()
	{
		// Any language code other than ko or ja falls back to the English title.
		if( GameManager.Instance.myLanguage.CompareTo("ko") == 0 )
		{
			_imgTitle.sprite = _sprTitleKo;
		}
		else if( GameManager.Instance.myLanguage.CompareTo("ja") == 0 )
		{
			_imgTitle.sprite = _sprTitleJa;
		}
		else
		{
			_imgTitle.sprite = _sprTitleEn;
		}

        GoogleAnalyticsV4.getInstance().LogScreen("MAIN");

        _btnFacebook.gameObject.SetActive(!GameManager.Instance.isYoutubeButton);
		_btnYoutube.gameObject.SetActive(GameManager.Instance.isYoutubeButton);
		// Toggled after use, so the two buttons alternate each time this screen is enabled.
		GameManager.Instance.isYoutubeButton = !GameManager.Instance.isYoutubeButton;

        // The flag is set before the popup is shown, so the special package popup appears once
        // while the flag stays set.
        if( !GameManager.Instance.isCheckSpecialPackage )
        {
            GameManager.Instance.isCheckSpecialPackage = true;
            UIManager.Instance.showPopup(Def.POPUP_SPECIAL);
        }

        // The day key is year × 365 + day of year. An attendanceDay below today's key opens the
        // attendance popup.
        int currDay = (System.DateTime.Today.Year * 365) + System.DateTime.Today.DayOfYear;
        if( PlayerInfo.Instance.attendanceDay < currDay )
        {
            UIManager.Instance.showPopup(Def.POPUP_ATTENDANCE);
        }

		if( PlayerInfo.Instance.clearLevel < Def.MULTI_UNLOCK_STAGE )
		{
			_btnMulti.sprite = _sprMultiLock;
		}
		else
		{
			_btnMulti.sprite = _sprMultiUnlock;
		}

        PlayerInfo.Instance.isFirstTime = false;
    }

    /// <summary>
    /// Inserts a comma every three digits from the right. Each insert makes the string one longer,
    /// so the step is 4. For example, 1234567 becomes 1234,567 and then 1,234,567.
    /// </summary>
    private string getNumberWithComma(int num)
    {
        string result = string.Format("{0}", num);
        for (int i = 3; i < result.Length; i = i + 4)
        {
            result = result.Insert(result.Length - i, ",");
        }
        return result;
    }

	public override bool backkey()
	{
        // The back key always opens the quit popup and reports the key as handled.
        showQuit();
        return true;
	}

	public void showQuit()
	{
        SoundManager.PlaySound(_soundButton);
        UIManager.Instance.showPopup("QuitPopup");
    }

	public void showSetting()
    {
        SoundManager.PlaySound(_soundButton);
        UIManager.Instance.showPopup("SettingPopup");
    }

	public void setMulti()
    {
        SoundManager.PlaySound(_soundButton);

		GameManager.Instance.gameMode = GameManager.GameModeType.MULTI;

		// Below the unlock stage, the lock label blinks instead. Stopping the coroutine by name
		// first makes a repeated tap restart the blink rather than run a second one.
		if( PlayerInfo.Instance.clearLevel < Def.MULTI_UNLOCK_STAGE )
		{
			StopCoroutine("multiLockEffect");
			StartCoroutine("multiLockEffect");
		}
		else
		{
			startMulti();
		}
    }

	public void startMulti()
	{
        Adapter.Instance.send(MESSAGE.ANALYTICS_BTN_EVENT, "MAINMENU", "SELECT", "MAIN_MULTIPLAY");

		// Only with isKorVer does multiplayer go through Adapter, sending a sign-in request first
		// when needed. Otherwise the betting popup opens.
		if( GameManager.Instance.isKorVer )
		{
			if( GameManager.Instance.isSignin )
			{
				Adapter.Instance.send(MESSAGE.MULTIPLAY, GameManager.Instance.myMultiInfo);
			}
			else
			{
				// 로그인부터
				Adapter.Instance.send(MESSAGE.SIGNIN, (int)SIGNIN_STATE.MULTI, GameManager.Instance.myMultiInfo);
			}
		}
		else
		{
			UIManager.Instance.showPopup("BettingPopup");
		}
    }

    public void showRewardAd(Button btn)
    {
        // The flag and the button are disabled before the request is sent, so a second tap cannot
        // send it again.
        GameManager.Instance.isRewardAdReady = false;
        btn.interactable = false;
        Adapter.Instance.send(MESSAGE.SHOW_ADMOB_REWARD);
    }

	private IEnumerator multiLockEffect()
	{
		// Three blinks of 0.2 s on and 0.2 s off, 1.2 s in all, ending hidden.
		for( int i = 0; i < 3; i++ )
		{
			_labelMultiLock.enabled = true;
			yield return new WaitForSeconds(0.2f);
			_labelMultiLock.enabled = false;
			yield return new WaitForSeconds(0.2f);
		}
	}

	public void setStage()
    {
        SoundManager.PlaySound(_soundButton);

        GameManager.Instance.gameMode = GameManager.GameModeType.STAGE;

		// If temp_stage.dat exists in persistent data, a CONTINUE_STAGE choice popup opens instead
		// of the stage scene.
		string filePath = string.Format("{0}{1}", Application.persistentDataPath, "/temp_stage.dat");
		if (System.IO.File.Exists(filePath))
        {
            UIManager.Instance.showPopup("ChoicePopup", (int)ChoicePopup.CHOICE_POPUP_TYPE.CONTINUE_STAGE, false);
        }
        else
        {
            UIManager.Instance.changeScene("StageScene");
        }
    }

    public void setOffline()
    {
        SoundManager.PlaySound(_soundButton);

        GameManager.Instance.isBonusStage = false;

        // The offline opponent uses the player's equipped ball.
        GameManager.Instance.enemyBallType = PlayerInfo.Instance.equipBall;

        GameManager.Instance.gameMode = GameManager.GameModeType.OFFLINE;

        string filePath = string.Format("{0}{1}", Application.persistentDataPath, "/temp_offline.dat");
        if (System.IO.File.Exists(filePath))
        {
            UIManager.Instance.showPopup("ChoicePopup", (int)ChoicePopup.CHOICE_POPUP_TYPE.CONTINUE_OFFLINE, false);
        }
        else
        {
            UIManager.Instance.changeScene("GameScene");
        }
    }

    public void set100Pin()
    {
        SoundManager.PlaySound(_soundButton);

        GameManager.Instance.isBonusStage = false;
        // PIN_100 reuses BonusScene with isBonusStage cleared, so that scene gets this mode only
        // from gameMode.
        GameManager.Instance.gameMode = GameManager.GameModeType.PIN_100;

        UIManager.Instance.changeScene("BonusScene");
    }

    public void showShop()
    {
        SoundManager.PlaySound(_soundButton);
        
        UIManager.Instance.showPopup("ShopPopup");
    }

    public void showProfile()
    {
        SoundManager.PlaySound(_soundButton);

        UIManager.Instance.showScreen("ProfileUI");
    }

    public void showAchievements()
    {
        SoundManager.PlaySound(_soundButton);

        Adapter.Instance.send(MESSAGE.ANALYTICS_BTN_EVENT, "MAINMENU", "SELECT", "MAIN_ACHIEVEMENTS");

        // Without sign-in, a sign-in request tagged with the ACHIEVEMENT state is sent in place of
        // opening achievements.
        if ( GameManager.Instance.isSignin )
        {
            Adapter.Instance.send(MESSAGE.SHOW_ACHIEVEMENTS);
        }
        else
        {
            Adapter.Instance.send(MESSAGE.SIGNIN, (int)SIGNIN_STATE.ACHIEVEMENT);
        }
    }

    public void showLeaderboards()
    {
        SoundManager.PlaySound(_soundButton);

        Adapter.Instance.send(MESSAGE.ANALYTICS_BTN_EVENT, "MAINMENU", "SELECT", "MAIN_LEADERBOARDS");

        if ( GameManager.Instance.isSignin )
        {
            Adapter.Instance.send(MESSAGE.SHOW_LEADERBOARDS);
        }
        else
        {
            Adapter.Instance.send(MESSAGE.SIGNIN, (int)SIGNIN_STATE.LEADERBOARDS);
        }
    }

	public void showMoregames()
    {
        SoundManager.PlaySound(_soundButton);

        Adapter.Instance.send(MESSAGE.ANALYTICS_BTN_EVENT, "MAINMENU", "SELECT", "CALLHOME");

		// Opens the MoreScene only when MoreManager allows it. Otherwise a developer more-games
		// message is sent.
		if( MoreManager.Instance.isMoreViewOk() )
		{
			UIManager.Instance.changeScene("MoreScene");
		}
		else
		{
			Adapter.Instance.send(MESSAGE.MOREGAMES_DEV);
		}
    }

	public void showShare()
	{
		SoundManager.PlaySound(_soundButton);

		Adapter.Instance.send(MESSAGE.ANALYTICS_BTN_EVENT, "MAINMENU", "SELECT", "SHARED");

		Adapter.Instance.send(MESSAGE.SHARE);
	}

	public void showFacebook()
    {
        SoundManager.PlaySound(_soundButton);

        Adapter.Instance.send(MESSAGE.ANALYTICS_BTN_EVENT, "MAINMENU", "SELECT", "FACEBOOK");

        Adapter.Instance.send(MESSAGE.SHOW_FACEBOOK);
    }

	public void showYoutube()
	{
		SoundManager.PlaySound(_soundButton);

		Adapter.Instance.send(MESSAGE.ANALYTICS_BTN_EVENT, "MAINMENU", "SELECT", "YOUTUBE");

		Adapter.Instance.send(MESSAGE.SHOW_YOUTUBE);
	}

	public void showReview()
	{
		SoundManager.PlaySound(_soundButton);

		Adapter.Instance.send(MESSAGE.MOREGAMES_GAME, "com.velrovo.bowling");
	}

	public void showSlide()
    {
        SoundManager.PlaySound(_soundButton);

        Adapter.Instance.send(MESSAGE.ANALYTICS_BTN_EVENT, "MAINMENU", "SELECT", "GOOGLEGAME");

        UIManager.Instance.showPopup("SlidePopup");
    }

	public void purchaseSpecial1()
	{
		// Each special purchase button sends its own pack id from Def.
		Adapter.Instance.send(MESSAGE.INAPP_PURCHASE, Def.INAPP_PACK_10000);
	}

	public void purchaseSpecial2()
	{
		Adapter.Instance.send(MESSAGE.INAPP_PURCHASE, Def.INAPP_PACK_30000);
	}

	public void purchaseSpecial3()
	{
		Adapter.Instance.send(MESSAGE.INAPP_PURCHASE, Def.INAPP_PACK_50000);
	}
}
