/*
 * Builds the online-match result screen each time its object is enabled. It reads the outcome from
 * GameManager.Instance.isWin: positive is a win, negative a loss, anything else a draw. From that
 * it updates the win, loss, draw, perfect and score totals in PlayerInfo, credits gold (twice
 * bettingPrice on a win, one stake when isWin equals Def.DRAW, nothing on a loss) and fills both
 * sides' flags, names, panels and arrows. A coroutine then counts the pot from the centre label
 * into the winner's label, or into both labels on a draw. Stats and gold are applied inside
 * OnEnable, so they run on every enable of the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResultMultiManager : MonoBehaviour
{
	[SerializeField] private Image _myFlag;
	[SerializeField] private Image _enemyFlag;
	[SerializeField] private Text _myName;
	[SerializeField] private Text _enemyName;
	[SerializeField] private Image _myRewardPanel;
	[SerializeField] private Image _enemyRewardPanel;
	[SerializeField] private Image _myArrow;
	[SerializeField] private Image _enemyArrow;
	[SerializeField] private Text _myReward;
	[SerializeField] private Text _enemyReward;
	[SerializeField] private Text _totalBettig;
	[SerializeField] private Sprite _winPanel;
	[SerializeField] private Sprite _losePanel;
	[SerializeField] private GameObject _btnShare;
	[SerializeField] private AudioClip _soundWin;
	[SerializeField] private AudioClip _soundDraw;
	[SerializeField] private AudioClip _soundLose;
	[SerializeField] private AudioClip _soundGetReward;


	private void OnEnable()
	{
		if(GameManager.Instance.isWin > 0)
		{
			//win
			SoundManager.PlaySound(_soundWin);
			PlayerInfo.Instance.win++;
		}
		else if (GameManager.Instance.isWin < 0)
		{
			//lose
			SoundManager.PlaySound(_soundLose);
			PlayerInfo.Instance.lose++;
		}
		else
		{
			//draw
			SoundManager.PlaySound(_soundDraw);
			PlayerInfo.Instance.draw++;
		}

		// Counted whatever the outcome, win, loss or draw.
		if(Game.Instance.isPerfectGame(1))
		{
			PlayerInfo.Instance.multiPerfectCount++;
		}

		// Only player 1's score is added to the running multiplayer total.
		int _totalScore = Game.Instance.getTotalScore(Def.PLAYER_1);
		PlayerInfo.Instance.multiTotalScore += _totalScore;
		// The setter keeps the stored value unless this match's score is higher.
		PlayerInfo.Instance.multiBestScore = _totalScore;

		// Flag sprites are looked up under a Resources folder named Flag by national value;
		// Resources.Load returns null when no sprite has that name.
		string _path = string.Format("Flag/{0}", GameManager.Instance.myNational);
		_myFlag.sprite = Resources.Load<Sprite>(_path);
		_path = string.Format("Flag/{0}", GameManager.Instance.enemyNational);
		_enemyFlag.sprite = Resources.Load<Sprite>(_path);

		_myName.text = "Me";
		_enemyName.text = GameManager.Instance.enemyName;

		// Only the losing side gets the lose panel; on a draw both sides show the win panel.
		_myRewardPanel.sprite = GameManager.Instance.isWin < 0 ? _losePanel : _winPanel;
		_enemyRewardPanel.sprite = GameManager.Instance.isWin > 0 ? _losePanel : _winPanel;

		// The arrow marks who takes the pot, so both arrows show on a draw.
		_myArrow.enabled = GameManager.Instance.isWin >= 0;
		_enemyArrow.enabled = GameManager.Instance.isWin <= 0;

		//로직상 누계 게임머니는 베팅금액 + 추가보상이다
		if(GameManager.Instance.isWin > 0)
		{
			//승리
			PlayerInfo.Instance.Gold += (GameManager.Instance.bettingPrice * 2);
		}
		else if(GameManager.Instance.isWin == Def.DRAW)
		{
			//무승부
			PlayerInfo.Instance.Gold += GameManager.Instance.bettingPrice;
		}

		// Both reward labels start at zero and the coroutine counts the winner's label up.
		_myReward.text = "0";
		_enemyReward.text = "0";
		// The centre label starts at the whole pot of two stakes; for example, a bettingPrice of
		// 1000 shows 2000.
		_totalBettig.text = Utils.getLongNumberUnit(GameManager.Instance.bettingPrice * 2);
		StartCoroutine(moveBettingMoney());
	}

	IEnumerator moveBettingMoney()
	{
		const float ACTION_TIME = 0.5f;
		float _time = 0.0f;
		float _percent = 0.0f;
		long _reward = 0;
		// The amount counted into the reward labels is the full pot of two stakes on a win or
		// loss, and one stake on a draw, where each side takes back its own.
		long totalReward = GameManager.Instance.isWin == Def.DRAW ? GameManager.Instance.bettingPrice : GameManager.Instance.bettingPrice * 2; //0은 무승부, 무승부시 베팅금액
		long _bettingMoney = totalReward;

		// Holds for 0.5 s before the reward sound plays and the count starts.
		yield return new WaitForSeconds(0.5f);
		SoundManager.PlaySound(_soundGetReward);

		while(true)
		{
			_time += Time.deltaTime;

			// Clamping makes the last pass land exactly on percent 1, so the labels end on their
			// target values before the loop breaks.
			if(_time >= ACTION_TIME)
			{
				_time = ACTION_TIME;
			}

			_percent = _time / ACTION_TIME;

			// Example with a bettingPrice of 1000 on a win: at percent 0.5 the reward reads 1000
			// and the pot reads 500 * 2 = 1000.
			_reward = (long)Mathf.Lerp(0, totalReward, _percent);
			_bettingMoney = (long)(Mathf.Lerp(GameManager.Instance.bettingPrice, 0, _percent)) * 2;

			// isWin >= 0 fills the player's label on a win or draw; the next test fills the
			// enemy's label on a loss or draw.
			if(GameManager.Instance.isWin >= 0)
			{
				_myReward.text = Utils.getLongNumberUnit(_reward);
			}

			if(GameManager.Instance.isWin <= 0)
			{
				_enemyReward.text = Utils.getLongNumberUnit(_reward);
			}

			_totalBettig.text = Utils.getLongNumberUnit(_bettingMoney);

			if(_time < ACTION_TIME)
			{
				// Waits one frame before the next step of the count.
				yield return new WaitForEndOfFrame ();
			}
			else
			{
				break;
			}
		}
	}
}
