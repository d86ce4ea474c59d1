/*
 * Builds the end-of-game screen for the current mode and offers retry, next stage, return to main,
 * share, a review prompt and a rewarded ad. OnEnable chooses the visible panels and bottom bar
 * from GameManager's mode and bonus flag, counts the play toward the review prompt and shows that
 * prompt only after a cleared game. Retry, next and main each run a coroutine that may request an
 * interstitial and wait before changing scene. In multiplayer, a coroutine polls until
 * GameManager.isComputer becomes true and then switches the retry button to its search sprite;
 * OnDisable stops that coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameoverPopup : UIScreen
{
    [SerializeField]
    private GameObject _multi;
    [SerializeField]
    private GameObject _multiKor;
    [SerializeField]
    private GameObject _offline;
    [SerializeField]
    private GameObject _stage;
    [SerializeField]
    private GameObject _bonus;
    [SerializeField]
    private GameObject _100Pin;
    [SerializeField]
    private GameObject _bottomWithNext;
    [SerializeField]
    private GameObject _bottomWithoutNext;

    [SerializeField]
    private Button _retryBtn;
    [SerializeField]
    private Image _multiRetry;
    [SerializeField]
    private Sprite _sprSearch;
    [SerializeField]
    private Sprite _sprRetry;

    [SerializeField]
    private GameObject _reviewPopup;
    [SerializeField]
    private Text _txtReview;

    void OnEnable()
    {
        // Multiplayer has two panels chosen by isKorVer, so exactly one of them shows in that
        // mode.
        _multi.SetActive((GameManager.Instance.gameMode == GameManager.GameModeType.MULTI) && !GameManager.Instance.isKorVer);
        _multiKor.SetActive((GameManager.Instance.gameMode == GameManager.GameModeType.MULTI) && GameManager.Instance.isKorVer);
        _offline.SetActive(GameManager.Instance.gameMode == GameManager.GameModeType.OFFLINE);
        // A bonus stage shows the bonus panel in place of the stage panel, while the bottom bar
        // with a next button depends on the mode alone.
        _stage.SetActive(GameManager.Instance.gameMode == GameManager.GameModeType.STAGE && GameManager.Instance.isBonusStage == false);
        _bonus.SetActive(GameManager.Instance.isBonusStage);
        _100Pin.SetActive(GameManager.Instance.gameMode == GameManager.GameModeType.PIN_100);

        _bottomWithNext.SetActive(GameManager.Instance.gameMode == GameManager.GameModeType.STAGE);
        _bottomWithoutNext.SetActive(GameManager.Instance.gameMode != GameManager.GameModeType.STAGE);

        // Retry is disabled on bonus stages. Outside stage mode the multiplayer retry image gets
        // the retry sprite, and stage mode keeps the sprite it already has.
        _retryBtn.interactable = !GameManager.Instance.isBonusStage;
        if (GameManager.Instance.gameMode != GameManager.GameModeType.STAGE)
        {
            _multiRetry.sprite = _sprRetry;
        }

        if (GameManager.Instance.gameMode == GameManager.GameModeType.MULTI)
        {
            StartCoroutine(refreshRetryButton());
        }

        //리뷰 :)
        PlayerInfo.Instance.reviewGamePlayCount++;

        // isClear decides whether the review prompt may appear. It is true for a multiplayer win
        // and for any offline game. Every other mode, PIN_100 included, compares player 1's total
        // with stageScore1, except a bonus stage, which never counts as clear.
        bool isClear = false;
        if (GameManager.Instance.gameMode == GameManager.GameModeType.MULTI)
        {
            isClear = (GameManager.Instance.isWin == Def.WIN);
        }
        else if (GameManager.Instance.gameMode == GameManager.GameModeType.OFFLINE)
        {
            isClear = true;
        }
        else
        {
            if (GameManager.Instance.isBonusStage == false)
            {
                isClear = Game.Instance.getTotalScore(Def.PLAYER_1) >= GameManager.Instance.stageScore1;
            }
        }

        // reviewVisibleCount above 1 needs 3 plays, exactly 1 needs 10 plays, and 0 or below never
        // shows the prompt. For example, with a count of 2 and 3 plays the prompt shows;
        // closeReview then drops the count to 1, which needs 10 plays. The play counter is never
        // reset here.
        bool isReviewShow = false;
        if (PlayerInfo.Instance.reviewVisibleCount > 1 && PlayerInfo.Instance.reviewGamePlayCount >= 3)
        {
            isReviewShow = true;
        }
        else if (PlayerInfo.Instance.reviewVisibleCount > 0 && PlayerInfo.Instance.reviewGamePlayCount >= 10)
        {
            isReviewShow = true;
        }
        
        if (isReviewShow && isClear)
        {
            _reviewPopup.SetActive(true);
            _txtReview.text = XmlLocalization.GetValue(27);
        }
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }

    /// <summary>
    /// Against a computer, multiplayer requests a new match. Against a person it requests a
    /// rematch, resets a bet larger than the current gold to 0 first, and leaves the retry button
    /// disabled afterwards.
    /// </summary>
    public void retry()
    {
        SoundManager.PlaySound(_soundButton);
        if (GameManager.Instance.gameMode == GameManager.GameModeType.MULTI)
        {
            if (GameManager.Instance.isComputer == true)
            {
                Adapter.Instance.send(MESSAGE.MULTIPLAY, GameManager.Instance.myMultiInfo);
            }
            else
            {
                if (GameManager.Instance.bettingPrice > PlayerInfo.Instance.Gold)
                {
                    GameManager.Instance.bettingPrice = 0;
                }

                Adapter.Instance.send(MESSAGE.REMATCH, GameManager.Instance.myMultiInfo);
                _multiRetry.GetComponent<Button>().interactable = false;
            }
        }
        else if (GameManager.Instance.gameMode == GameManager.GameModeType.PIN_100)
        {
            StartCoroutine(retryWithAdmob());
        }
        else
        {
            // Only stage and offline retries reach this branch with a path; any other mode leaves
            // file_path null, so File.Exists returns false and nothing is deleted.
            string file_path = null;

            if (GameManager.Instance.gameMode == GameManager.GameModeType.STAGE)
            {
                file_path = string.Format("{0}{1}", Application.persistentDataPath, "/temp_stage.dat");
            }
            else if (GameManager.Instance.gameMode == GameManager.GameModeType.OFFLINE)
            {
                file_path = string.Format("{0}{1}", Application.persistentDataPath, "/temp_offline.dat");
            }

            if (System.IO.File.Exists(file_path))
            {
                System.IO.File.Delete(file_path);
            }

            StartCoroutine(retryWithAdmob50());
        }
    }

    /// <summary>
    /// Used only for PIN_100 retries, which always request an interstitial. WaitForSeconds here
    /// runs on scaled time, unlike ChoicePopup's real-time waits.
    /// </summary>
    IEnumerator retryWithAdmob()
    {
        //Admob Inter Show
        Adapter.Instance.send(MESSAGE.SHOW_ADMOB_INTER);
        yield return new WaitForSeconds(Def.INTERSTITIAL_DELAY);

        if (GameManager.Instance.gameMode == GameManager.GameModeType.PIN_100)
        {
            UIManager.Instance.changeScene("BonusScene");
        }
        else
        {
            UIManager.Instance.changeScene("GameScene");
        }
    }

    //일반 리트라이 1/2확률로 Interstitial
    IEnumerator retryWithAdmob50()
    {
        // Range(0, 2) with ints returns 0 or 1, so about half of the retries request the ad.
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            //Admob Inter Show
            Adapter.Instance.send(MESSAGE.SHOW_ADMOB_INTER);
        }
        yield return new WaitForSeconds(Def.INTERSTITIAL_DELAY);

        if (GameManager.Instance.gameMode == GameManager.GameModeType.PIN_100)
        {
            UIManager.Instance.changeScene("BonusScene");
        }
        else
        {
            UIManager.Instance.changeScene("GameScene");
        }

    }

    public void next()
    {
        SoundManager.PlaySound(_soundButton);

        StartCoroutine(nextWithAdmob());
    }

    /// <summary>
    /// Range(0, 10) returns 0 to 9, and 0 to 3 qualify, so about 4 in 10 transitions request an
    /// interstitial. Only a normal stage advances the level. The next stage is a bonus stage when a
    /// BMap resource exists for the new level and clearBonusLevel is below it; for example, level 4
    /// becomes 5, and if BMap/5 exists and clearBonusLevel is 4, BonusScene loads. After a bonus
    /// stage the same check runs on the unchanged level.
    /// </summary>
    IEnumerator nextWithAdmob()
    {
        if (UnityEngine.Random.Range(0, 10) < 4)
        {
            //Admob Inter Show
            Adapter.Instance.send(MESSAGE.SHOW_ADMOB_INTER);
        }
        yield return new WaitForSeconds(Def.INTERSTITIAL_DELAY);

        if (GameManager.Instance.isBonusStage == false)
        {
            PlayerInfo.Instance.level++;
        }

        //다음스테이지가 보너스 스테이지인지 확인
        if (Resources.Load(string.Format("BMap/{0}", PlayerInfo.Instance.level)) != null && PlayerInfo.Instance.clearBonusLevel < PlayerInfo.Instance.level)
        {
            GameManager.Instance.isBonusStage = true;
            UIManager.Instance.changeScene("BonusScene");
        }
        else
        {
            GameManager.Instance.isBonusStage = false;
            UIManager.Instance.changeScene("GameScene");
        }
    }

    /// <summary>
    /// Multiplayer leaves the room before the coroutine's delay starts, whereas ChoicePopup leaves
    /// only after its interstitial wait.
    /// </summary>
    public void gotoMain()
    {
        SoundManager.PlaySound(_soundButton);

        if (GameManager.Instance.gameMode == GameManager.GameModeType.MULTI)
        {
            Adapter.Instance.send(MESSAGE.LEFT_ROOM);
        }

        StartCoroutine(gotoMainWithAdmob());
    }

    IEnumerator gotoMainWithAdmob()
    {
        if (GameManager.Instance.gameMode == GameManager.GameModeType.STAGE)
        {
            //Stage Mode
            UIManager.Instance.changeScene("StageScene");
        }
        else
        {
            //Admob Inter Show
            Adapter.Instance.send(MESSAGE.SHOW_ADMOB_INTER);
            yield return new WaitForSeconds(Def.INTERSTITIAL_DELAY);

            UIManager.Instance.changeScene("MainScene");
        }
    }

    /// <summary>
    /// The back key closes the review prompt first if it is open and otherwise acts as the
    /// main-menu button; either way the key is reported as handled.
    /// </summary>
    public override bool backkey()
    {
        if (_reviewPopup.activeSelf)
        {
            closeReview();
            return true;
        }

        gotoMain();
        return true;
    }

    public void share()
    {
        SoundManager.PlaySound(_soundButton);

        Adapter.Instance.send(MESSAGE.SHARE);
    }

    /// <summary>
    /// Checks once per frame and ends as soon as isComputer is true, or when OnDisable stops all
    /// coroutines.
    /// </summary>
    IEnumerator refreshRetryButton()
    {
        while (true)
        {
            if (GameManager.Instance.isComputer == true)
            {
                _multiRetry.sprite = _sprSearch;
                _multiRetry.GetComponent<Button>().interactable = true;
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Setting the count to 0 and then calling closeReview, which decrements it, leaves it at -1,
    /// which OnEnable's checks treat like 0, so the prompt never shows again.
    /// </summary>
    public void review()
    {
        PlayerInfo.Instance.reviewVisibleCount = 0;

        Adapter.Instance.send(MESSAGE.MOREGAMES_GAME, "com.velrovo.bowling");
        closeReview();
    }

    public void closeReview()
    {
        SoundManager.PlaySound(_soundButton);
        PlayerInfo.Instance.reviewVisibleCount--;
        _reviewPopup.SetActive(false);
    }

    /// <summary>
    /// The button and isRewardAdReady are both cleared before the request, so this button stays
    /// disabled until something else enables it.
    /// </summary>
    public void showRewardAd(Button btn)
    {
        btn.interactable = false;
        GameManager.Instance.isRewardAdReady = false;
        Adapter.Instance.send(MESSAGE.SHOW_ADMOB_REWARD);
    }
}
