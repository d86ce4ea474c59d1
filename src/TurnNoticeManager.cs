/*
 * Shows whose turn it is. In multiplayer, the notice appears only when it is not player 1's turn,
 * and it closes itself after one second; clicks are ignored. In offline games it shows "Player N
 * Start" until clicked. Closing hides both notices and calls Game.setFrameNotice.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TurnNoticeManager : MonoBehaviour
{
	[SerializeField] private GameObject _multi = null;
	[SerializeField] private GameObject _offline = null;
	[SerializeField] private Text _playerText = null;

	[SerializeField] private AudioClip _soundButton = null;


	public void setTurnNotice(int player)
	{
		if (GameManager.Instance.gameMode == GameManager.GameModeType.MULTI) {
			// This check reads Game.currentPlayer rather than the player argument. On player 1's
			// turn, the notice closes and setFrameNotice runs at once.
			if (Game.Instance.currentPlayer == Def.PLAYER_1) {
				closePopup();
			} else {
				_multi.SetActive(true);
				StartCoroutine(closeMultiPopup());
			}
		} else if (GameManager.Instance.gameMode == GameManager.GameModeType.OFFLINE) {
			_offline.SetActive(true);
			_playerText.text = string.Format("Player {0} Start", player);
		}
	}

	IEnumerator closeMultiPopup()
	{
		yield return new WaitForSeconds(1f);
		closePopup();
	}

	private void closePopup()
	{
		_multi.SetActive(false);
		_offline.SetActive(false);
		Game.Instance.setFrameNotice();
	}

	public void OnClick()
	{
		SoundManager.PlaySound(_soundButton, 1.0f);

		// In multiplayer, only the timed close ends the notice.
		if(GameManager.Instance.gameMode == GameManager.GameModeType.MULTI) {
			return;
		}
		
		closePopup();
	}
}
