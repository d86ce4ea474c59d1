/*
 * Moves a camera along a Bezier curve through the control objects over TOTAL_TIME seconds, after a
 * one-second hold at the first point. At the end it shows the frame or turn notice. Calling skip
 * sets the timer to the end, so the next loop pass finishes the move.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraMove : MonoBehaviour {
	
	public GameObject[] _bezierPoint;
	
	[SerializeField]
	Camera _moveCam;

	float _time;
	float TOTAL_TIME = 3f;

	public void camStart()
	{
		StartCoroutine( cameraWork() );
	}
	
	IEnumerator cameraWork()
	{
		_time = 0;
		// Fewer than three control points and the coroutine ends without moving the camera or
		// showing any notice.
		if( _bezierPoint.Length < 3 )
		{
			yield break;
		}
		
		_moveCam.transform.position = _bezierPoint[0].transform.position;
		_moveCam.transform.localEulerAngles = _bezierPoint[0].transform.localEulerAngles;
		
		yield return new WaitForSeconds(1f);
		// On a multiplayer turn the move is skipped at once. Otherwise the skip button appears.
		if( Game.Instance.currentPlayer == Def.PLAYER_MULTI )
		{
			skip();
		}
		else
		{
			Game.Instance.ingameUI.showCamSkipButton();
		}

		if( GameManager.Instance.gameMode == GameManager.GameModeType.STAGE || GameManager.Instance.gameMode == GameManager.GameModeType.PIN_100 )
		{
			Game.Instance.ingameUI.setStageAlert(false);
		}
		
		while(true)
		{
			_time += Time.deltaTime;
			
			// Control points are read again every frame, so moving control objects are followed.
			// Rotations are blended as raw Euler vectors along the same curve.
			Vector3[] position = new Vector3[_bezierPoint.Length];
			Vector3[] rotation = new Vector3[_bezierPoint.Length];
			for(int i=0; i<position.Length; ++i)
			{
				position[i] = _bezierPoint[i].transform.position;
				rotation[i] = _bezierPoint[i].transform.localEulerAngles;
			}
			
			// With a 3-second total, 1.5 seconds elapsed gives t = 0.5. A frame can push t
			// slightly past 1 before the end check.
			Vector3 currentPosition = Bezier.GetPosition( position, _time/TOTAL_TIME );
			Vector3 currentRotation = Bezier.GetPosition( rotation, _time/TOTAL_TIME );
			_moveCam.transform.position = currentPosition;
			_moveCam.transform.localEulerAngles = currentRotation;
			
			// Stage and 100-pin modes get the frame notice, other modes the turn notice. The skip
			// button is hidden in both cases.
			if(_time >= TOTAL_TIME )
			{
				if( GameManager.Instance.gameMode == GameManager.GameModeType.STAGE || GameManager.Instance.gameMode == GameManager.GameModeType.PIN_100 )
				{
					Game.Instance.setFrameNotice();
				}
				else
				{
					Game.Instance.ingameUI.setTurnNotice(Game.Instance.currentPlayer);
				}
				Game.Instance.ingameUI.hideCamSkipButton();
				
				yield break;
			}
			
			yield return new WaitForEndOfFrame();
		}
	}
	
	public void skip()
	{
		_time = TOTAL_TIME;
	}
}
