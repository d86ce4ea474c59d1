using System.Collections;
using UnityEngine;

/// <summary>
/// 핀 하나. 쓰러졌는지는 PinControl이 이 핀의 transform으로 판단한다: x나 z 각도가 45도를
/// 넘어 기울었거나, 선 자리에서 바닥 면으로 0.2 넘게 밀려났거나, 숨겨졌으면 쓰러진 핀이다.
/// 내 투구에서는 공이 핀 구역에 들어온 뒤(resetDelayTime) 처음 맞을 때까지의 시간을 재고,
/// 상대 투구의 재현에서는 받은 시간에 맞춰 같은 핀을 쓰러뜨린다.
/// </summary>
public class Pin : MonoBehaviour {

	[SerializeField]
	GameObject _bonusMark;		// 보너스 핀 표시
	[SerializeField]
	AudioSource _audio;			// 핀 충돌음
	[SerializeField]
	AudioClip _soundHit;

	Rigidbody _rigidbody;

	Vector3 _standPosition;		// 서 있을 자리 (reset에서 받은 자리)
	Vector3 _standAngle;		// 서 있을 때의 각도

	float _startTime;			// 공이 핀 구역에 들어온 시각
	float _delayTime;			// 공이 들어온 뒤 처음 맞을 때까지 걸린 시간
	bool _isHit;				// 이번 투구에서 맞았는지
	bool _isReplayed;			// 이번 투구의 재현을 이미 받았는지

	Rigidbody body
	{
		get
		{
			if( _rigidbody == null )
			{
				_rigidbody = GetComponent<Rigidbody>();
			}
			return _rigidbody;
		}
	}

	void Start()
	{
		_standPosition = transform.localPosition;
		_standAngle = transform.localEulerAngles;
		_startTime = Time.time;
		_audio.mute = !PlayerInfo.Instance.IsSound;
	}

	//핀 세우기
	public void reset( Vector3 localPosition )
	{
		// 재현 중이던 쓰러뜨리기가 남아 있으면 새로 세운 핀을 넘어뜨리므로 멈춘다.
		StopAllCoroutines();

		// kinematic 상태에서는 속도를 바꿀 수 없으니 먼저 푼다.
		body.isKinematic = false;
		body.velocity = Vector3.zero;
		body.angularVelocity = Vector3.zero;

		transform.localPosition = localPosition;
		transform.localEulerAngles = _standAngle;
		_standPosition = localPosition;

		_isHit = false;
		_isReplayed = false;
		_startTime = Time.time;
	}

	public void setBonusPin( bool isBonus )
	{
		_bonusMark.SetActive( isBonus );
	}

	public void changedSound( bool isSound )
	{
		_audio.mute = !isSound;
	}

	/// <summary>
	/// 공(또는 쌍둥이 공)이 핀 구역에 들어온 순간. 이때부터 첫 충돌까지의 시간이 상대에게 보낼 지연 시간이다.
	/// </summary>
	public void resetDelayTime()
	{
		_startTime = Time.time;
		_delayTime = 0f;
		_isHit = false;
	}

	/// <summary>
	/// 상대에게 보낼 이 핀의 정보. 핀이 서 있으면 _isKinematic이 true(움직이지 않은 핀)이고,
	/// 받는 쪽 PinControl.organizationPin은 _isKinematic이 false인 핀을 쓰러진 핀으로 치운다.
	/// organizeRound가 핀 정리 뒤에 부르므로 쓰러진 핀은 이미 숨겨져 있다.
	/// </summary>
	public GameManager.PIN_INFO getPinInfo()
	{
		bool isKinematic = !isDown();
		return new GameManager.PIN_INFO( _delayTime, isKinematic );
	}

	/// <summary>
	/// 상대 투구 재현. 상대 쪽에서 서 있던 핀은 이쪽 공에 밀리지 않게 고정하고, 쓰러진 핀은
	/// 받은 지연 시간 뒤에 공 자리에서 바깥으로 Def.EXPLOSIVE_FORCE_REPLAY의 힘으로 밀어낸다.
	/// 공이 핀 구역에 여러 번 들어와도(쌍둥이 공) 투구마다 한 번만 받는다.
	/// </summary>
	public void applyForce( float delay, bool isKinematic, Vector3 ballPosition )
	{
		if( _isReplayed )
		{
			return;
		}
		_isReplayed = true;

		if( isKinematic )
		{
			body.velocity = Vector3.zero;
			body.isKinematic = true;
			return;
		}

		StartCoroutine( knockDown( delay, ballPosition ) );
	}

	IEnumerator knockDown( float delay, Vector3 ballPosition )
	{
		if( delay > 0f )
		{
			yield return new WaitForSeconds( delay );
		}

		// 반경 0: 거리와 상관없이 같은 힘으로, 공 자리에서 바깥으로 민다.
		body.AddExplosionForce( Def.EXPLOSIVE_FORCE_REPLAY, ballPosition, 0f );
	}

	void OnCollisionEnter( Collision other )
	{
		int layer = other.gameObject.layer;
		if( layer != LayerMask.NameToLayer("Ball") && layer != LayerMask.NameToLayer("GhostBall") && layer != LayerMask.NameToLayer("Pin") )
		{
			return;
		}

		//처음 맞은 시간만 기록
		if( !_isHit )
		{
			_isHit = true;
			_delayTime = Time.time - _startTime;
		}

		_audio.PlayOneShot( _soundHit );
	}

	//숨겨졌거나, 기울었거나, 밀려났으면 쓰러진 핀 (PinControl.isClearPin과 같은 기준)
	bool isDown()
	{
		if( !gameObject.activeSelf )
		{
			return true;
		}

		Vector3 angle = transform.localEulerAngles;
		if( isTilted( angle.x ) || isTilted( angle.z ) )
		{
			return true;
		}

		Vector2 standPosition = new Vector2( _standPosition.x, _standPosition.z );
		Vector2 nowPosition = new Vector2( transform.localPosition.x, transform.localPosition.z );
		return Vector2.Distance( standPosition, nowPosition ) > Def.PIN_CLEAR_DISTANCE;
	}

	bool isTilted( float angle )
	{
		angle = Utils.CLAMP_NUM( 0f, 360f, angle );
		return angle > Def.PIN_CLEAR_ROTATE && angle < 360f - Def.PIN_CLEAR_ROTATE;
	}
}
