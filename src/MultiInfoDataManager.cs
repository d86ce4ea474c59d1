/*
 * Fills the multiplayer header with both players' names and win rates when enabled. It then checks
 * the opponent's connection once a second until disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class MultiInfoDataManager : MonoBehaviour 
{
	[SerializeField] Text _myName;
	[SerializeField] Text _enemyName;
	[SerializeField] Text _myWinrate;
	[SerializeField] Text _enemyWinrate;

	[SerializeField] Image _myNetworkStatus;
	[SerializeField] Image _enemyNetworkStatus;

	[SerializeField] Sprite _sprNetworkOk;
	[SerializeField] Sprite _sprNetworkBad;

	void OnEnable()
	{
		_myName.text = GameManager.Instance.myName;
		_enemyName.text = GameManager.Instance.enemyName;

		float winRate = 0.0f;
		// The guard keeps a player with no games at 0% rather than dividing by zero.
		if(PlayerInfo.Instance.totalPlay > 0)
		{
			winRate = (float)PlayerInfo.Instance.win / (float)PlayerInfo.Instance.totalPlay;
		}
		// The format rounds to a whole number, so 7 wins in 12 games (58.33) shows as "58%".
		_myWinrate.text = string.Format("WIN%\n{0:##0}%", winRate * 100.0f);

		winRate = 0.0f;
		if(GameManager.Instance.enemyTotalPlay > 0)
		{
			winRate = (float)GameManager.Instance.enemyWin / (float)GameManager.Instance.enemyTotalPlay;
		}
		_enemyWinrate.text = string.Format("WIN%\n{0:##0}%", winRate * 100.0f);

		_myNetworkStatus.sprite = _sprNetworkOk;
		_enemyNetworkStatus.sprite = _sprNetworkOk;
		StartCoroutine(checkNetworkStatus());
	}

	void OnDisable()
	{
		StopAllCoroutines();
	}

	private IEnumerator checkNetworkStatus()
	{
		while(true)
		{
			// The opponent is shown as bad only when pingDelayTime is 20 or more and the opponent
			// is not the computer. The player's own icon is never changed after being set to ok.
			if(GameManager.Instance.pingDelayTime >= 20 && !GameManager.Instance.isComputer)
			{
				_enemyNetworkStatus.sprite = _sprNetworkBad;
			}
			else
			{
				_enemyNetworkStatus.sprite = _sprNetworkOk;
			}

			yield return new WaitForSeconds(1.0f);
		}
	}
}
