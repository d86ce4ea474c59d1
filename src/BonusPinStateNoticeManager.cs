/*
 * Shows the bonus round result (pins, chip reward, balls used), hides it two seconds later, and
 * then asks the game to move to the next round.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BonusPinStateNoticeManager : MonoBehaviour {

	[SerializeField]
	Text _txtPinCount;
	[SerializeField]
	Text _txtRewardChip;
	[SerializeField]
	Text _txtBallCount;
	[SerializeField]
	GameObject _panel;

	public void setBonusPinstate(int frame, int defaultFrame)
	{
		_panel.SetActive(true);
		// The frame is zero-based. Frame 11 with defaultFrame 10 becomes 12, shown as "12/10" with
		// a red "+2" for the extra balls.
		frame++;
		int pinCount = Game.Instance.getBonusTotalPin();
		_txtPinCount.text = pinCount.ToString();
		_txtRewardChip.text = (pinCount*GameManager.Instance.bonusRewardChip).ToString();
		if( frame > defaultFrame)
		{
			_txtBallCount.text = string.Format("{0}/{1}<color=#F8504C>+{2}</color>", frame, defaultFrame, (frame-defaultFrame) );
		}
		else
		{
			_txtBallCount.text = string.Format("{0}/{1}", frame, defaultFrame);
		}
		
		// The next round is started only from the coroutine, after the panel closes.
		StartCoroutine(noticeClose());
	}
	
	IEnumerator noticeClose()
	{
		yield return new WaitForSeconds(2.0f);
		_panel.SetActive(false);
		Game.Instance.setNextRound();
	}
}
