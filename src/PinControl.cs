/*
 * Manages a group of pins that occupy consecutive bits of a shared pin bitmask, starting at
 * _firstPinNumber-1. It detects knocked pins from tilt or displacement and can hide, reset, encode
 * and decode them. It also copies pin data into GameManager's send and receive arrays by the same
 * global index. On a remote multiplayer turn, pin results come from received data rather than
 * local physics.
 */
using System.Collections.Generic;
using UnityEngine;

public class PinControl : MonoBehaviour {

	[SerializeField]
	Pin[] _pins;
	[SerializeField]
	int _firstPinNumber;
	
	/// <summary>
	/// Filled in Start in _pins order. Every method indexes it alongside _pins, so the pin array
	/// must not change after Start.
	/// </summary>
	List<Vector3> _defaultPosition = new List<Vector3>();
	
	private void Start()
	{
		for(int i=0; i<_pins.Length; ++i)
		{
			_defaultPosition.Add(_pins[i].transform.localPosition);
		}
	}
	
	//핀 정리
	public int organizationPin(out int clearCount) //Count는 보너스에서 사용
	{
		// Returns a bitmask of standing pins and counts the cleared ones. Cleared pins are hidden
		// and standing pins are moved back to their start positions.
		int standingPins = 0;
		clearCount = 0;
		int count = getFirstPinNum();
		for(int i=0; i<_pins.Length; ++i)  //처음 핀 셋팅하는 부분
		{
			bool isClear = isClearPin(i);
			if( GameManager.Instance.gameMode == GameManager.GameModeType.MULTI && Game.Instance.currentPlayer == Def.PLAYER_MULTI && !GameManager.Instance.isComputer )
			{
				// On a remote multiplayer turn, the received kinematic flag decides a pin's state
				// instead of its local pose.
				isClear = !GameManager.Instance._receivePinInfo[count]._isKinematic;
			}
			if( isClear )
			{
				hidePin(i);
				clearCount++;
			}
			else
			{
				_pins[i].reset(_defaultPosition[i]);
				standingPins = standingPins | (1<<count);
			}
			count++;
		}
		
		return standingPins;
	}
	
	//핀 첫번째 숫지 계산
	private int getFirstPinNum()
	{
		return _firstPinNumber - 1;
	}
	
	// 핀 상태 비트화. Return : pinBitmask값
	public int getPinBitmask()
	{
		int bitmask = 0;
		int count = getFirstPinNum();
		for(int i=0; i<_pins.Length; ++i)
		{
			if(!isClearPin(i))
			{
				bitmask = bitmask | (1<<count);
			}
			count++;
		}
		return bitmask;
	}
	
	
	//TempSave에 해당 핀 구조단체를 보내기 위해 핀 상태를 5바이트 비트화한 비트마스크를 리턴한다.
	public void getPinBitmaskForTempsave (ref int[] bitmask)
	{
		// Pins are packed 25 to an int. Global pin 30 (count 29) goes to bitmask[1], bit 4. Only
		// visibility is recorded here, not tilt.
		int count = getFirstPinNum();
		int index = 0;
		for(int i=0; i<_pins.Length; ++i)
		{
			index = count / 25;
			if( _pins[i].gameObject.activeSelf )
			{
				bitmask[index] = bitmask[index] | (1 << (count%25));
			}
			else
			{
				bitmask[index] = bitmask[index] | (0 << (count%25));
			}
			
			count++;
		}
	}
	
	public void setPinBitmaskForTempsave (ref int[] bitmask)
	{
		int count = getFirstPinNum();
		int index = 0 ;
		
		for(int i=0; i<_pins.Length; ++i)
		{
			// Only zero bits act: those pins are hidden. A set bit never re-shows a hidden pin.
			index = count / 25;
			//10진수의 num부터 비트 마스킹을 하여 최하위 비트 값이 0이거나, 1인지에 대한 판단.
			if( ( bitmask[index] >> (count%25 ) & 1) == 0 )
			{
				hidePin(i);
			}
			
			count ++ ;
		}
	}
	
	//해당 핀이 보이지 않으면 true, 보이면서 핀이 넘어 졌거나 밀려났다면 true
	bool isClearPin( int index )
	{
		// A hidden pin counts as cleared.
		if( !_pins[index].gameObject.activeSelf )
		{
			return true;
		}
		
		Vector3 angle = _pins[index].transform.localEulerAngles;
		
		float angle_x = Utils.CLAMP_NUM( 0f, 360f, angle.x );
		float angle_z = Utils.CLAMP_NUM( 0f, 360f, angle.z );
		Vector2 defaultPosition, nowPosition;
		defaultPosition = new Vector2(_defaultPosition[index].x, _defaultPosition[index].z);
		nowPosition = new Vector2(_pins[index].transform.localPosition.x, _pins[index].transform.localPosition.z);
		
		// Euler angles wrap, so a tilt of -5 degrees reads as 355. Only angles between the
		// threshold and 360 minus it count as fallen.
		if( angle_x > Def.PIN_CLEAR_ROTATE && angle_x < 360f - Def.PIN_CLEAR_ROTATE )
		{
			return true;
		}
		if( angle_z > Def.PIN_CLEAR_ROTATE && angle_z < 360f - Def.PIN_CLEAR_ROTATE )
		{
			return true;
		}
		// Only horizontal (x, z) drift counts. A pin lifted straight up is not cleared by
		// distance.
		if( Vector2.Distance( defaultPosition, nowPosition ) > Def.PIN_CLEAR_DISTANCE )
		{
			return true;
		}
		
		return false;
	}
	
	public bool isClearAllPins()
	{
		for(int i=0; i<_pins.Length; ++i)
		{
			if( !isClearPin( i ) )
			{
				return false;
			}
		}
		
		return true;
	}
	
	//핀 리셋
	public void resetPin()
	{
		for(int i=0; i<_pins.Length; ++i)
		{
			_pins[i].gameObject.SetActive(true);
			_pins[i].reset(_defaultPosition[i]);
		}
	}
	
	private void hidePin(int index)
	{
		_pins[index].gameObject.SetActive(false);
	}
	
	public void setScale( float scale )
	{
		for(int i=0; i<_pins.Length; ++i)
		{
			_pins[i].transform.localScale = new Vector3(scale, scale, scale);
		}
	}
	
	public void setBonusPin (int bonusPinBitmask)
	{
		int count = getFirstPinNum();
		
		for(int i=0; i<_pins.Length; ++i)
		{
			// Bits are read at the same global positions that getPinBitmask writes.
			if( (bonusPinBitmask >> count & 1) != 0 )
			{
				_pins[i].setBonusPin(true);
			}
			else
			{
				_pins[i].setBonusPin(false);
			}
			count++;
		}
	}
	
	//해당 핀이 보낼 패킷 데이터를 담아준다.
	public void setPinInfo()
	{
		int count = getFirstPinNum();
		for(int i=0; i<_pins.Length; ++i)
		{
			GameManager.Instance._sendPinInfo[count] = _pins[i].getPinInfo();
			count++;
		}
	}
	
	public void changedSound(bool isSound)
	{
		for(int i=0; i<_pins.Length; ++i)
		{
			_pins[i].changedSound(isSound);
		}
	}
	
	/// <summary>
	/// When a ball or ghost ball enters the trigger on a remote multiplayer turn, pins replay the
	/// received delays and kinematic flags, pushed from the ball's position. On player 1's turn,
	/// delay times are reset instead.
	/// </summary>
	private void OnTriggerEnter( Collider other )
	{
		if( other.gameObject.layer == LayerMask.NameToLayer("Ball") || other.gameObject.layer == LayerMask.NameToLayer("GhostBall") )
		{
			if( Game.Instance.currentPlayer == Def.PLAYER_MULTI && !GameManager.Instance.isComputer )
			{
				int count = getFirstPinNum();
				
				for(int i=0; i<_pins.Length; ++i)
				{
					//이미 넘어져있는 핀은 무시
					if( _pins[i].GetComponent<Rigidbody>().isKinematic )
					{
						// The index still advances for skipped pins, keeping pin i matched to its
						// own received entry.
						count++;
					}
					else
					{
						GameManager.PIN_INFO pinInfo = GameManager.Instance._receivePinInfo[count];
						if(_pins[i].gameObject.activeSelf)
						{
							_pins[i].applyForce(pinInfo._delayTime, pinInfo._isKinematic, other.transform.position);
						}
						count++;
					}
				}
			}
			else if (Game.Instance.currentPlayer == Def.PLAYER_1)
			{
				for(int i=0; i<_pins.Length; ++i)
				{
					_pins[i].resetDelayTime();
				}
			}
		}
	}
}
