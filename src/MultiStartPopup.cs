/*
 * Shows the pre-match panel for a multiplayer game, with both flags and names, then waits for the
 * start signal before starting the camera move and closing. The regular version first animates
 * both bets moving into the pot and takes the bet from the player's gold once the match starts;
 * the isKorVer version has no betting. Both versions send one READY_FOR_START byte and poll
 * GameManager.isReadyForStart, which they clear when it is consumed. Against a computer they start
 * without waiting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MultiStartPopup : UIScreen
{
    [SerializeField]
    private Image _myFlag;
    [SerializeField]
    private Image _enemyFlag;
    [SerializeField]
    private Text _myName;
    [SerializeField]
    private Text _enemyName;
    [SerializeField]
    private Text _myBet;
    [SerializeField]
    private Text _enemyBet;
    [SerializeField]
    private Text _totalBet;
    [SerializeField]
    private Text _txtWarning;

    [SerializeField]
    private AudioClip _soundGetReward;

    void OnEnable()
    {
        if (GameManager.Instance.isKorVer)
        {
            setKorPanel();
        }
        else
        {
            setBettingPanel();
        }
    }

    void setKorPanel()
    {
        // Flag sprites are loaded from Resources/Flag by the nationality value; Resources.Load
        // returns null when no sprite has that name.
        string str = string.Format("Flag/{0}", GameManager.Instance.myNational);
        _myFlag.sprite = Resources.Load<Sprite>(str);
        str = string.Format("Flag/{0}", GameManager.Instance.enemyNational);
        _enemyFlag.sprite = Resources.Load<Sprite>(str);

        _myName.text = "ME";
        _enemyName.text = GameManager.Instance.enemyName;

        _txtWarning.text = XmlLocalization.GetValue(1);    //잠시후 게임이 시작됩니다

        StartCoroutine(checkGameStart());
    }

    IEnumerator checkGameStart()
    {
        yield return new WaitForSeconds(1f);

        //보낸 주사위 바이트가 받은 뒤에 게임 준비를 시작한다.
        byte[] dice = new byte[1];
        // READY_FOR_START sent as the one-byte start signal; the game starts when the peer's reply
        // sets isReadyForStart.
        dice[0] = (byte)MESSAGE.READY_FOR_START;
        Adapter.Instance.send(MESSAGE.DATA, dice);

        while (true)
        {
            if (GameManager.Instance.isReadyForStart || GameManager.Instance.isComputer)
            {
                GameManager.Instance.isReadyForStart = false;
                Game.Instance.startCamMove();
                close();
                break;
            }
            yield return null;
        }
    }

    void setBettingPanel()
    {
        string str = string.Format("Flag/{0}", GameManager.Instance.myNational);
        _myFlag.sprite = Resources.Load<Sprite>(str);
        str = string.Format("Flag/{0}", GameManager.Instance.enemyNational);
        _enemyFlag.sprite = Resources.Load<Sprite>(str);

        _myName.text = "ME";
        _enemyName.text = GameManager.Instance.enemyName;

        _myBet.text = Utils.getLongNumberUnit(GameManager.Instance.bettingPrice);
        _enemyBet.text = _myBet.text;
        _totalBet.text = "0";

        _txtWarning.text = XmlLocalization.GetValue(1);    //잠시후 게임이 시작됩니다

        StartCoroutine(moveBettingMoney());
    }

    /// <summary>
    /// Over 0.5 s of scaled time, each bet counts down from bettingPrice to 0 while the pot counts
    /// up to twice that amount. For example, with a bet of 1000, at 0.25 s each side shows 500 and
    /// the pot shows 1000. Mathf.Lerp clamps its factor to 1, so the final frame lands exactly on 0
    /// and on twice the bet.
    /// </summary>
    IEnumerator moveBettingMoney()
    {
        yield return new WaitForSeconds(1f);

        float timer = 0;
        float percent = 0;
        long bettingMoney = GameManager.Instance.bettingPrice;
        long totalMoney = 0;

        // The coin sound plays only for a nonzero bet.
        if (bettingMoney > 0)
        {
            SoundManager.PlaySound(_soundGetReward, 1f);
        }

        while (true)
        {
            timer += Time.deltaTime;
            percent = timer / 0.5f;

            bettingMoney = (long)Mathf.Lerp(GameManager.Instance.bettingPrice, 0, percent);
            _myBet.text = Utils.getLongNumberUnit(bettingMoney);
            _enemyBet.text = _myBet.text;

            totalMoney = (long)Mathf.Lerp(0, GameManager.Instance.bettingPrice * 2L, percent);
            _totalBet.text = Utils.getLongNumberUnit(totalMoney);

            if (timer < 0.5f)
            {
                yield return null;
            }
            else
            {
                break;
            }
        }

        //보낸 주사위 바이트가 받은 뒤에 게임 준비를 시작한다.
        byte[] dice = new byte[1];
        dice[0] = (byte)MESSAGE.READY_FOR_START;

        Adapter.Instance.send(MESSAGE.DATA, dice);

        yield return new WaitForSeconds(1f);

        while (true)
        {
            // Gold is deducted only after the start is confirmed, so a popup that never receives
            // the signal never charges the bet.
            if (GameManager.Instance.isReadyForStart || GameManager.Instance.isComputer)
            {
                GameManager.Instance.isReadyForStart = false;
                //베팅금 차감
                PlayerInfo.Instance.Gold -= GameManager.Instance.bettingPrice;
                Game.Instance.startCamMove();
                close();
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Returning true marks the back key as handled without closing, so the start sequence cannot
    /// be dismissed.
    /// </summary>
    public override bool backkey()
    {
        return true;
    }
}
