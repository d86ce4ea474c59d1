/*
 * In-game HUD screen that registers itself with UIManager as "IngameUI", picks a score panel for
 * the game mode and tracks a UI state that decides what pause and the back key do. Score, frame
 * and pin calls are passed to the chosen panel only while it is active, so in a bonus stage, where
 * _bonusUI shows instead, those calls do nothing. The item box, message box and notice setters
 * each change the state, and showBoxSelect returns it to BASE while refreshing which action
 * buttons fit the current mode.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;

public class UIIngame : UIScreen {

    public enum INGAME_UI_STAGE { BASE, ITEMBOX, MESSAGEBOX, TURN_NOTICE, FRAME_NOTICE, PINSTATE_NOTICE };
    /// <summary>
    /// Starts as BASE, the enum's first value, until a setter or box method changes it.
    /// </summary>
    INGAME_UI_STAGE _uiState;

    [SerializeField] private ScoreUI _multiUI;
    [SerializeField] private ScoreUI _stageUI;
    [SerializeField] private GameObject _bonusUI;
    [SerializeField] private ScoreUI _offlineUI;
    [SerializeField] private ScoreUI _100PinUI;
    ScoreUI _currentUI;

    [SerializeField] private FrameNoticeManager _frameNotice;
    [SerializeField] private PinStateNoticeManager _pinStateNotice;
    [SerializeField] private TurnNoticeManager _turnNotice;

    [SerializeField] private GameObject _itemBoxButon;
    [SerializeField] private GameObject _ballSelectButton;
    [SerializeField] private GameObject _macroButton;

    [SerializeField] private GameObject _itemBox;
    [SerializeField] private GameObject _messageBox;
    [SerializeField] private StageAlert _stageAlert;

    [SerializeField] private GameObject _btnCamSkip;
    [SerializeField] private GameObject _btnPause;
    public TutorialPopup _tutorialPopup;

    [SerializeField] private Image _imgControlDisabled;

    [SerializeField] private AudioClip _bgm;

    private void Start() {
        SoundManager.PlayBGM(_bgm);
        UIManager.Instance.registScreen("IngameUI", this);
    }

    private void OnEnable() {
        switch (GameManager.Instance.gameMode) {
            case GameManager.GameModeType.STAGE:
                Adapter.Instance.send(MESSAGE.ANALYTICS_SCREEN, "STAGE");
                _currentUI = _stageUI;
                break;
            case GameManager.GameModeType.OFFLINE:
                Adapter.Instance.send(MESSAGE.ANALYTICS_SCREEN, "OFFLINE");
                _currentUI = _offlineUI;
                break;
            case GameManager.GameModeType.MULTI:
                Adapter.Instance.send(MESSAGE.ANALYTICS_SCREEN, "MULTI");
                _currentUI = _multiUI;
                break;
            case GameManager.GameModeType.PIN_100:
                Adapter.Instance.send(MESSAGE.ANALYTICS_SCREEN, "100PIN");
                _currentUI = _100PinUI;
                break;
        }
        // Bonus stages show the bonus panel and leave the mode panel inactive, so every forwarder
        // below that is guarded by activeSelf skips its call.
        if (GameManager.Instance.isBonusStage) {
            _bonusUI.SetActive(true);
        } else {
            _currentUI.gameObject.SetActive(true);
        }
        
    }

    public void pause() {
        SoundManager.PlaySound(_soundButton, 1.0f);
        // Pause handles the innermost open layer: a box falls back to the base button row, the
        // turn notice gets a click, and frame or pin-state notices absorb the press with no
        // effect.
        switch (_uiState) {
            case INGAME_UI_STAGE.BASE:
                UIManager.Instance.showPopup("PausePopup", 0, true);
                break;
            case INGAME_UI_STAGE.ITEMBOX:
                showBoxSelect();
                break;
            case INGAME_UI_STAGE.MESSAGEBOX:
                showBoxSelect();
                break;
            case INGAME_UI_STAGE.TURN_NOTICE:
                _turnNotice.OnClick();
                break;
            case INGAME_UI_STAGE.FRAME_NOTICE:
                break;
            case INGAME_UI_STAGE.PINSTATE_NOTICE:
                break;
        }
    }

    public override bool backkey() {
        pause();
        return true;
    }

    private void OnApplicationPause(bool isPause) {
        // When the app goes to the background with no popup already up, multiplayer shows
        // AlertPopup and other modes show PausePopup.
        if(isPause && !UIManager.Instance.isAlreadyPopup()) {
            if (GameManager.Instance.gameMode == GameManager.GameModeType.MULTI) {
                UIManager.Instance.showPopup("AlertPopup", 0, false);
            } else {
                UIManager.Instance.showPopup("PausePopup", 0, true);
            }
        }
    }

    public void setUIState(INGAME_UI_STAGE state) {
        _uiState = state;
    }

    public void setScore(int player, List<Score> score) {
        if (_currentUI.gameObject.activeSelf) {
            _currentUI.setScore(player, score);
        }
    }

    public void reset() {
        if (_currentUI.gameObject.activeSelf) {
            _currentUI.reset();
        }
        // Reset always restores the base button row and the BASE state, even when the score panel
        // is hidden.
        showBoxSelect(true);
    }
    public void addFrameBox() {
        if (_currentUI.gameObject.activeSelf) {
            _currentUI.addFrameBox();
        }
    }
    public void setVisibleFrame(int frame) {
        if (_currentUI.gameObject.activeSelf) {
            _currentUI.setVisibleFrame(frame);
        }
    }

    public void resetForNextRound() {
        // Passing false rebuilds the button row without touching _uiState, so a notice state set
        // before this call stays in effect for pause.
        showBoxSelect(false);
        _itemBox.GetComponent<ItemBoxManager>().reset();
    }

    public void setPinStateNotice(Game.SPLIT_TYPE pinState, Score lastScore, Score score, int pinbitmask, int strikeCount) {
        _pinStateNotice.setPinState(pinState, lastScore, score, pinbitmask, strikeCount);
        _uiState = INGAME_UI_STAGE.PINSTATE_NOTICE;
    }

    public void setFrameNotice(int frame) {
        _frameNotice.setFrameNotice(frame);
        _uiState = INGAME_UI_STAGE.FRAME_NOTICE;
    }

    public void setTurnNotice(int player) {
        _turnNotice.setTurnNotice(player);
        _uiState = INGAME_UI_STAGE.TURN_NOTICE;
    }

    public void showItemBox() {
        SoundManager.PlaySound(_soundButton, 1.0f);
        // When items can't be used, the tap only plays the sound and the box stays closed.
        if (!Game.Instance.isItemUseable()) {
            return;
        }
        _itemBox.SetActive(true);
        _uiState = INGAME_UI_STAGE.ITEMBOX;
    }
    public void showBoxSelectWithSound() {
        SoundManager.PlaySound(_soundButton, 1.0f);
        showBoxSelect();   
    }
    public void showBoxSelect(bool isStateChange = true) {
        // The item box button needs usable items, no bonus stage and a mode other than 100-pin;
        // the ball button needs only usable items; the macro button shows only in multiplayer.
        // Both boxes close on every call.
        _itemBoxButon.SetActive(Game.Instance.isItemUseable() && !GameManager.Instance.isBonusStage && GameManager.Instance.gameMode != GameManager.GameModeType.PIN_100);
        _ballSelectButton.SetActive(Game.Instance.isItemUseable());
        _macroButton.SetActive(GameManager.Instance.gameMode == GameManager.GameModeType.MULTI);
        _itemBox.SetActive(false);
        _messageBox.SetActive(false);
        if(isStateChange) _uiState = INGAME_UI_STAGE.BASE;
    }
    public void showMessageBox() {
        SoundManager.PlaySound(_soundButton, 1.0f);
        // Every action button is hidden while the message box is open; showBoxSelect brings them
        // back.
        _ballSelectButton.SetActive(false);
        _itemBoxButon.SetActive(false);
        _macroButton.SetActive(false);
        _messageBox.SetActive(true);
        _uiState = INGAME_UI_STAGE.MESSAGEBOX;
    }

    public void disableItemButton(Def.ITEM_TYPE type) {
        _itemBox.GetComponent<ItemBoxManager>().disableItemButton(type);
    }

    public void resetPinVisualizer() {
        if (_currentUI.gameObject.activeSelf) {
            _currentUI.resetPinVisualizer();
        }
    }
    public void setPinVisualizer(int pinBitmask) {
        if (_currentUI.gameObject.activeSelf) {
            _currentUI.setPinvisualizer(pinBitmask);
        }
    }
    public void setPinVisualizerBonusPin(int pinBitmask) {
        if (_currentUI.gameObject.activeSelf) {
            _currentUI.setPinVisualizerBonusPin(pinBitmask);
        }
    }

    public void setStageAlert(bool isEnable) {
        _stageAlert.gameObject.SetActive(isEnable);
        if (isEnable) {
            _stageAlert.setStageAlert();
        }
    }

    public void showCamSkipButton() {
        _btnCamSkip.SetActive(true);
        _btnPause.SetActive(false);
    }

    public void hideCamSkipButton() {
        _btnCamSkip.SetActive(false);
        _btnPause.SetActive(true);
    }

    public void skipCamMove() {
        hideCamSkipButton();
        Game.Instance.skipCamMove();
    }

    public void showTutorial() {
        // isTutorial is cleared as the tutorial is shown, and the overlay always starts at the
        // TOUCH step.
        Game.Instance.isTutorial = false;
        _tutorialPopup.gameObject.SetActive(true);
        setTutorialStep(TutorialPopup.TUTORIAL_STEP.TOUCH);
    }

    public void setTutorialStep(TutorialPopup.TUTORIAL_STEP step) {
        _tutorialPopup.setStep(step);
    }

    public void showBallChange() {
        SoundManager.PlaySound(_soundButton, 1.0f);
        UIManager.Instance.showPopup("BallPopup", 0, true);
    }

    public void controlDisableAlert() {
        // The string-based stop and start work as a pair, so a repeat alert cancels the running
        // blink and restarts it rather than running two at once.
        StopCoroutine("controlDisabled");
        StartCoroutine("controlDisabled");
    }

    /// <summary>
    /// Three on/off blinks of 0.2 s each way, 1.2 s in total, ending with the image hidden.
    /// </summary>
    IEnumerator controlDisabled() {
        for (int i = 0; i < 3; i++) {
            _imgControlDisabled.enabled = true;
            yield return new WaitForSeconds(0.2f);
            _imgControlDisabled.enabled = false;
            yield return new WaitForSeconds(0.2f);
        }
    }
}
