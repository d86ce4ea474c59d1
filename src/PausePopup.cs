/*
 * Pauses the game while open, except in multiplayer, and shows the middle banner; closing restores
 * timeScale to 1 and hides the banner. Its buttons resume the game, toggle sound, show the
 * tutorial, or send main-menu and retry choices through ChoicePopup for confirmation.
 */
using UnityEngine;
using UnityEngine.UI;

public class PausePopup : UIScreen
{
    [SerializeField]
    private Image _soundBtn;
    [SerializeField]
    private Button _retryBtn;

    [SerializeField]
    private Sprite _spriteSoundOn;
    [SerializeField]
    private Sprite _spriteSoundOff;

    //Admob Banner Show
    void OnEnable()
    {
        Adapter.Instance.send(MESSAGE.SHOW_ADMOB_MIDDLE);
        if (GameManager.Instance.gameMode != GameManager.GameModeType.MULTI)
        {
            // With timeScale at 0, scaled-time waits stop; ChoicePopup's coroutines started from
            // here wait in real time instead.
            Time.timeScale = 0;
        }

        // Retry is locked in multiplayer and on bonus stages and open elsewhere; retry() still
        // turns a multiplayer retry into a quit as a fallback.
        if (GameManager.Instance.gameMode == GameManager.GameModeType.MULTI || GameManager.Instance.isBonusStage)
        {
            _retryBtn.interactable = false;
        }
        else
        {
            _retryBtn.interactable = true;
        }

        refreshSound();
    }

    //Admob Banner Hide
    void OnDisable()
    {
        Adapter.Instance.send(MESSAGE.HIDE_ADMOB_MIDDLE);
        // This resets timeScale to 1 even in multiplayer, where OnEnable left it unchanged.
        Time.timeScale = 1;
    }

    public void continueGame()
    {
        SoundManager.PlaySound(_soundButton);
        close();
    }

    public void gotoMain()
    {
        SoundManager.PlaySound(_soundButton);

        // Multiplayer confirms through QUIT_INGAME, which records a loss; other modes use
        // GOTO_MAIN, which deletes the mode's temp save.
        if (GameManager.Instance.gameMode == GameManager.GameModeType.MULTI)
        {
            UIManager.Instance.showPopup("ChoicePopup", (int)ChoicePopup.CHOICE_POPUP_TYPE.QUIT_INGAME, false);
        }
        else
        {
            UIManager.Instance.showPopup("ChoicePopup", (int)ChoicePopup.CHOICE_POPUP_TYPE.GOTO_MAIN, false);
        }
    }

    public void setSound()
    {
        PlayerInfo.Instance.IsSound = !PlayerInfo.Instance.IsSound;

        refreshSound();

        SoundManager.PlaySound(_soundButton);
    }

    public void showControl()
    {
        SoundManager.PlaySound(_soundButton);
        // The tutorial is shown before close(), and closing sets timeScale back to 1 through
        // OnDisable.
        Game.Instance.showTutorial();
        close();
    }

    public void retry()
    {
        SoundManager.PlaySound(_soundButton);

        if (GameManager.Instance.gameMode == GameManager.GameModeType.MULTI)
        {
            UIManager.Instance.showPopup("ChoicePopup", (int)ChoicePopup.CHOICE_POPUP_TYPE.QUIT_INGAME, false);
        }
        else
        {
            UIManager.Instance.showPopup("ChoicePopup", (int)ChoicePopup.CHOICE_POPUP_TYPE.RETRY, false);
        }
    }

    void refreshSound()
    {
        _soundBtn.sprite = PlayerInfo.Instance.IsSound ? _spriteSoundOn : _spriteSoundOff;
    }
}
