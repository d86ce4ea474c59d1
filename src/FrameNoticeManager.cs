/*
 * Shows one of three notices for a second: a bonus notice, a last-frame notice, or a two-digit
 * frame number. It then hides all of them and lets the game make the ball playable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FrameNoticeManager : MonoBehaviour {

	[SerializeField]
	GameObject _normal;
	[SerializeField]
	GameObject _bonus;
	
	[SerializeField]
	Image _numX0;
	[SerializeField]
	Image _num0X;
	
	[SerializeField]
	GameObject _lastFrame;
	
	[SerializeField]
	Sprite[] _numSprite = new Sprite[10];
	
	public void setFrameNotice(int frame)
	{
		if(GameManager.Instance.isBonusStage || GameManager.Instance.gameMode == GameManager.GameModeType.PIN_100)
		{
			ballNotice(frame);
		}
		else
		{
			// currentFrame is zero-based. With currentFrame 9 and defaultMaxFrame 10, 9+1 >= 10,
			// so the last-frame notice is shown.
			if( Game.Instance.currentFrame +1 >= Game.Instance.defaultMaxFrame )
			{
				//10프레임일때
				lastFrameNotice();
			}
			else
			{
				frameNotice(frame);
			}
		}
		StartCoroutine(turnOff());
	}

	//10프레임
	private void lastFrameNotice()
	{
		_lastFrame.SetActive(true);
	}
	
	//9프레임 까진
	private void frameNotice(int frame)
	{
		_normal.SetActive(true);
		// The shown number is frame+1, capped at 99 so two digit sprites suffice. Frame 11 shows
		// "12". Frame 4 shows "5" with the tens image hidden.
		frame++;
		if(frame>99){frame = 99;}
		int firstNum = 0;
		int secondNum = 0;
		firstNum = frame / 10;
		secondNum = frame % 10;
		
		_numX0.enabled = firstNum != 0;
		_numX0.sprite = _numSprite[firstNum];
		_num0X.sprite = _numSprite[secondNum];
	}

	private void ballNotice(int frame)
	{
		_bonus.SetActive(true);
	}
	
	/// <summary>
	/// All three notice objects are hidden whichever one was shown. setPlayableBall runs only after
	/// this delay.
	/// </summary>
	IEnumerator turnOff()
	{
		yield return new WaitForSeconds(1.0f);
		_normal.SetActive(false);
		_bonus.SetActive(false);
		_lastFrame.SetActive(false);
		Game.Instance.setPlayableBall();
	}
}
