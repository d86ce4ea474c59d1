/*
 * Side menu that slides in from the right, shows localized buttons and routes each button to a
 * platform message through Adapter. OnEnable places the panel off screen, picks Korean, Japanese
 * or fallback English sprites (with a locked multiplay image below the unlock stage) and starts
 * slideIn; _closeAble stays false until that slide finishes. closePopup and the back key run
 * slideOut, which calls close once the panel is back off screen. Most buttons log an analytics
 * event and, when the player is not signed in, send a sign-in request that carries a value for the
 * requested action instead of the action itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SlidePopup : UIScreen {
    [SerializeField] private RectTransform _panel;
    [SerializeField] private Image _imgMulti;
    [SerializeField] private Image _imgAchi;
    [SerializeField] private Image _imgLeader;
    [SerializeField] private Image _imgInvite;
    [SerializeField] private Image _imgInvitation;
    [SerializeField] private Image _imgSignin;
    /// <summary>
    /// Set true only at the end of slideIn and cleared by closePopup, so taps during either slide
    /// are ignored and slideOut cannot be started twice.
    /// </summary>
    bool _closeAble;

    [SerializeField] private Sprite _sprMulti_en;
    [SerializeField] private Sprite _sprMulti_ko;
    [SerializeField] private Sprite _sprMulti_ja;
    [SerializeField] private Sprite _sprMulti_en_lock;
    [SerializeField] private Sprite _sprMulti_ko_lock;
    [SerializeField] private Sprite _sprMulti_ja_lock;

    [SerializeField] private Sprite _sprAchi_en;
    [SerializeField] private Sprite _sprAchi_ko;
    [SerializeField] private Sprite _sprAchi_ja;

    [SerializeField] private Sprite _sprLeader_en;
    [SerializeField] private Sprite _sprLeader_ko;
    [SerializeField] private Sprite _sprLeader_ja;

    [SerializeField] private Sprite _sprInvite_en;
    [SerializeField] private Sprite _sprInvite_ko;
    [SerializeField] private Sprite _sprInvite_ja;

    [SerializeField] private Sprite _sprInvitation_en;
    [SerializeField] private Sprite _sprInvitation_ko;
    [SerializeField] private Sprite _sprInvitation_ja;

    [SerializeField] private Sprite _sprSignIn;
	[SerializeField] private Sprite _sprSignOut;

	private void OnEnable() {
        // Anchoring the panel one panel width to the right puts it off screen, which is the start
        // point slideIn moves from.
        _panel.anchoredPosition = new Vector2(_panel.rect.width, 0);
        // Any language other than "ko" or "ja" falls back to the English sprites.
        if (GameManager.Instance.myLanguage.Equals("ko")) {
            if (PlayerInfo.Instance.clearLevel < Def.MULTI_UNLOCK_STAGE) {
                _imgMulti.sprite = _sprMulti_ko_lock;
            } else {
                _imgMulti.sprite = _sprMulti_ko;
            }
            _imgAchi.sprite = _sprAchi_ko;
            _imgLeader.sprite = _sprLeader_ko;
            _imgInvite.sprite = _sprInvite_ko;
            _imgInvitation.sprite = _sprInvitation_ko;
        } else if (GameManager.Instance.myLanguage.Equals("ja")) {
            if (PlayerInfo.Instance.clearLevel < Def.MULTI_UNLOCK_STAGE) {
                _imgMulti.sprite = _sprMulti_ja_lock;
            } else {
                _imgMulti.sprite = _sprMulti_ja;
            }
            _imgAchi.sprite = _sprAchi_ja;
            _imgLeader.sprite = _sprLeader_ja;
            _imgInvite.sprite = _sprInvite_ja;
            _imgInvitation.sprite = _sprInvitation_ja;
        } else {
            if (PlayerInfo.Instance.clearLevel < Def.MULTI_UNLOCK_STAGE) {
                _imgMulti.sprite = _sprMulti_en_lock;
            } else {
                _imgMulti.sprite = _sprMulti_en;
            }
            _imgAchi.sprite = _sprAchi_en;
            _imgLeader.sprite = _sprLeader_en;
            _imgInvite.sprite = _sprInvite_en;
            _imgInvitation.sprite = _sprInvitation_en;
        }
        StartCoroutine(slideIn());
        // The button shows the action it will perform: sign-out art while signed in, sign-in art
        // otherwise.
        _imgSignin.sprite = GameManager.Instance.isSignin ? _sprSignOut : _sprSignIn;
    }

    /// <summary>
    /// Refreshed every frame so the sign-in button follows a sign-in state that changes while the
    /// menu is open.
    /// </summary>
    private void Update() {
        _imgSignin.sprite = GameManager.Instance.isSignin ? _sprSignOut : _sprSignIn;
    }

    /// <summary>
    /// Moves x from the panel width to 0 over 0.2 s. Percent is clamped at 1, so an overshooting
    /// last frame, for example time 0.25 giving 1.25, still lands exactly on 0 before _closeAble is
    /// set.
    /// </summary>
    IEnumerator slideIn() {
        float time = 0f;
        float percent = 0f;
        Vector2 position = _panel.anchoredPosition;
        while (time <= 0.2f) {
            time += Time.deltaTime;
            percent = time / 0.2f;
            if(percent > 1f) {
                percent = 1f;
            }
            position.x = Mathf.Lerp(_panel.rect.width, 0, percent);
            _panel.anchoredPosition = position;
            yield return new WaitForEndOfFrame();
        }
        _closeAble = true;
        yield break;
    }

    /// <summary>
    /// Mirror of slideIn, moving from 0 back to the panel width; close is called only after the
    /// panel is fully off screen.
    /// </summary>
    IEnumerator slideOut() {
        float time = 0f;
        float percent = 0f;
        Vector2 position = _panel.anchoredPosition;
        while (time <= 0.2f) {
            time += Time.deltaTime;
            percent = time / 0.2f;
            if (percent > 1f) {
                percent = 1f;
            }
            position.x = Mathf.Lerp(0, _panel.rect.width, percent);
            _panel.anchoredPosition = position;
            yield return new WaitForEndOfFrame();
        }
        close();
        yield break;
    }

    public void closePopup() {
        // The click sound plays even when the tap is ignored because a slide is still running.
        SoundManager.PlaySound(_soundButton, 1.0f);
        if (!_closeAble) { return; }
        _closeAble = false;
        StartCoroutine(slideOut());
    }

    public override bool backkey() {
        closePopup();
        // The back key always goes through the same guarded slide-out and is always reported as
        // handled.
        return true;
    }

    public void multiplay() {
        SoundManager.PlaySound(_soundButton, 1.0f);
        // Analytics is sent before the unlock check, so taps on the locked button are still
        // logged; below MULTI_UNLOCK_STAGE nothing else happens.
        Adapter.Instance.send(MESSAGE.ANALYTICS_BTN_EVENT, "SIDEBAR", "SELECT", "SIDE_MULTIPLAY");
        if (PlayerInfo.Instance.clearLevel < Def.MULTI_UNLOCK_STAGE) { return; }
        // Versions other than the Korean one open BettingPopup locally instead of sending a
        // multiplay message.
        if (GameManager.Instance.isKorVer) {
            if (GameManager.Instance.isSignin) {
                Adapter.Instance.send(MESSAGE.MULTIPLAY, GameManager.Instance.myMultiInfo);
            } else {
                // When not signed in, the request goes to sign-in with SIGNIN_STATE.MULTI and the
                // multiplay info instead.
                Adapter.Instance.send(MESSAGE.SIGNIN, (int)SIGNIN_STATE.MULTI, GameManager.Instance.myMultiInfo);
            }
        } else {

            UIManager.Instance.showPopup("BettingPopup", 0, false);
        }
    }

    public void showAchievement() {
        SoundManager.PlaySound(_soundButton, 1.0f);
        Adapter.Instance.send(MESSAGE.ANALYTICS_BTN_EVENT, "SIDEBAR", "SELECT", "SIDE_ACHIEVEMENTS");
        if (GameManager.Instance.isSignin) {
            Adapter.Instance.send(MESSAGE.SHOW_ACHIEVEMENTS);
        } else {
            Adapter.Instance.send(MESSAGE.SIGNIN, (int)SIGNIN_STATE.ACHIEVEMENT);
        }
    }

    public void showLeaderboards() {
        SoundManager.PlaySound(_soundButton, 1.0f);
        Adapter.Instance.send(MESSAGE.ANALYTICS_BTN_EVENT, "SIDEBAR", "SELECT", "SIDE_LEADERBOARDS");
        if (GameManager.Instance.isSignin) {
            Adapter.Instance.send(MESSAGE.SHOW_LEADERBOARDS);
        } else {
            Adapter.Instance.send(MESSAGE.SIGNIN, (int)SIGNIN_STATE.LEADERBOARDS);
        }
    }

    public void showInvite() {
        SoundManager.PlaySound(_soundButton, 1.0f);
        Adapter.Instance.send(MESSAGE.ANALYTICS_BTN_EVENT, "SIDEBAR", "SELECT", "INVITEFRIEND");
        // The betting price is reset to 0 before an invite is requested, whether or not the player
        // is signed in; showInvitation does the same.
        GameManager.Instance.bettingPrice = 0;
        if (GameManager.Instance.isSignin) {
            Adapter.Instance.send(MESSAGE.SHOW_INVITE, GameManager.Instance.myMultiInfo);
        } else {
            Adapter.Instance.send(MESSAGE.SIGNIN, (int)MESSAGE.SHOW_INVITE, GameManager.Instance.myMultiInfo);
        }
    }

    public void showInvitation() {
        SoundManager.PlaySound(_soundButton, 1.0f);
        Adapter.Instance.send(MESSAGE.ANALYTICS_BTN_EVENT, "SIDEBAR", "SELECT", "INVITATION");
        GameManager.Instance.bettingPrice = 0;
        if (GameManager.Instance.isSignin) {
            Adapter.Instance.send(MESSAGE.SHOW_INVITATION, GameManager.Instance.myMultiInfo);
        } else {
            Adapter.Instance.send(MESSAGE.SIGNIN, (int)MESSAGE.SHOW_INVITATION, GameManager.Instance.myMultiInfo);
        }
    }

	public void signIn() {
        SoundManager.PlaySound(_soundButton, 1.0f);
        // One button toggles between states: when signed in it sends sign-out, otherwise a plain
        // sign-in request with no follow-up state.
        if (GameManager.Instance.isSignin) {
			Adapter.Instance.send(MESSAGE.SIGNOUT);
		} else {
			Adapter.Instance.send(MESSAGE.SIGNIN);	
		}
	}
}
