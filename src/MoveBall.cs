/*
 * Runs one bowling ball from spawn to stop. It also drives a twin ball that mirrors its sideways
 * motion and spin. reset puts the ball at the spawn point, kinematic and in STOP. There are three
 * ways to throw. A player drags it through a backswing curve with touch and releases it. An AI
 * follows a Bezier path built from waypoints. A replay steps through positions recorded every 0.2
 * s. In all three cases startBall hands the ball to physics, and FixedUpdate then adds tilt
 * steering, spin and the AI or replay motion. Update keeps the camera following, and gutter,
 * speed-pad and ground hits change velocity, audio and camera.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class MoveBall : MonoBehaviour {
	/// <summary>
	/// STAND_BY is the only state in which touch drags the ball through the backswing, and
	/// FixedUpdate skips spin in it. MOVE runs steering and route following. In STOP, tilt input is
	/// ignored.
	/// </summary>
	public enum BallStatus {
		STAND_BY = 0,
		MOVE,
		STOP,
	}
	
	private BallStatus _ballStatus = BallStatus.STOP;
	public BallStatus ballStatus {
		get {
			return _ballStatus;
		}
		set {
			_ballStatus = value;
		}
	}

	private Rigidbody _rBody;
	private Vector3 _position;
	private Vector3 _velocity = Vector3.zero;
	/// <summary>
	/// Rewritten every player-controlled step from the main ball's velocity with x negated, so the
	/// twin rolls as a mirror image across x = 0.
	/// </summary>
	private Vector3 _velocity_twin = Vector3.zero;
	/// <summary>
	/// Direction of the AI ball's last movement, used to carry it straight on after its last Bezier
	/// segment.
	/// </summary>
	private Vector3 _heading;
	/// <summary>
	/// Forward speed saved when the ball leaves the ground and restored when it lands again. Values
	/// at or below 0.1 count as nothing saved.
	/// </summary>
	private float _lastVelocityZ;
	public Rigidbody _twinBall;

	[SerializeField]
	private Vector3 _cameraPosition = Vector3.zero;
	[SerializeField]public float _size = Def.BALL_SIZE_DEFAULT;

	[SerializeField]private float _speed = 20f;
	private Vector3 _lastPosition = Vector3.zero;
	/// <summary>
	/// Positions sampled by printFoot during a live multiplayer throw; stopBall copies them to
	/// GameManager._sendVector.
	/// </summary>
	private List<Vector3> _posList = new List<Vector3>();
	/// <summary>
	/// In AI mode this holds Bezier control points (head 3, middles 4 each, tail 3). In replay mode
	/// it holds raw recorded positions.
	/// </summary>
	[SerializeField]private List<Vector3> _list = new List<Vector3>();
	
	/// <summary>
	/// Seconds each AI Bezier segment takes; FixedUpdate divides _time by it to get the curve
	/// parameter.
	/// </summary>
	private const float COMPUTER_SPLIT_TIME = 1.4f;
	/// <summary>
	/// Sampling interval of printFoot and step length of replay, so a recorded list replays at the
	/// speed it was captured; FixedUpdate also uses it to scale forward spin.
	/// </summary>
	private const float MULTI_SPLIT_TIME = 0.2f;

	[SerializeField]private Transform _createPosition;

	[SerializeField]private BallPower _ballPower;
	[SerializeField]private BallPower _twinBallPower;

	public float _accelerator = 25f; // factor of accelerator for ball control.
	/// <summary>
	/// Three control points of the backswing curve for the default ball size; _backSwingBig is used
	/// for any other size.
	/// </summary>
	[SerializeField]private Vector3[] _backSwing = new Vector3[3];
	[SerializeField]private Vector3[] _backSwingBig = new Vector3[3];
	/// <summary>
	/// Input is only delivered while the component is enabled; OnDisable removes the same handler.
	/// </summary>
	void OnEnable() {
		InputManager.Instance.touchEvent += touch;
	}
	void OnDisable() {
		InputManager.Instance.touchEvent -= touch;
	}

	private bool _isControl = false;
	private float _moveX = 0f;
	
	private bool _isAI = false;
	private bool _isReplay = false;
	
	private int _count;
	public bool _isGutter;
	void Start() {
		_audio.mute = !PlayerInfo.Instance.IsSound;
		_rBody = gameObject.GetComponent<Rigidbody>();
		_position = gameObject.transform.localPosition;
		_size = gameObject.transform.localScale.x;
		_time = 1.0f;
		reset(false);
		ballStatus = BallStatus.STOP;
		// Must come after reset(false), which sets the cap to int.MaxValue. A later reset() lifts
		// the cap again.
		_speedUpLimit = _speed * 2f;
		if (Game.Instance.currentPlayer != Def.PLAYER_1) {
			ballChanged(GameManager.Instance.enemyBallType);
		} else {
			ballChanged(PlayerInfo.Instance.equipBall);
		}
	}

	private float _time;
	private float _totalTime;
	private float _backSwingHeight;
	private int _speedUpLevel;
	public AudioSource _audio;
	[SerializeField]private AudioClip _soundPin;
	[SerializeField]private AudioClip _soundBallThrow;
	[SerializeField]private AudioClip _soundBallRoll;
	[SerializeField]private AudioClip _soundBallGutter;
	[SerializeField]private AudioClip _soundBallGutterRoll;

	public void reset(bool isResetCamera = true) {
		ballStatus = BallStatus.STOP;
		_isAI = false;
		_isReplay = false;
		_isGutter = false;
		_isControl = false;
		_moveX = 0f;
		_count = 0;
		_time = 1.0f;
		_totalTime = 0f;
		_lastVelocityZ = 0f;
		
		_speedUpLimit = int.MaxValue;
		_speedUpLevel = 0;
		
		_list.Clear();
		_posList.Clear();

		_ballPower.reset();
		_twinBallPower.reset();

		// Both balls start at the same point; setTwinBall mirrors the twin's x when it is enabled.
		transform.position = _createPosition.position;
		_twinBall.transform.position = _createPosition.position;
		if (isResetCamera && Camera.main != null) {
			Camera.main.transform.position = _createPosition.position + _cameraPosition;
			Camera.main.transform.localEulerAngles = new Vector3(6f, 0f, 0f);
		}
		_rBody.velocity = Vector3.zero;
		_twinBall.velocity = Vector3.zero;
		// The bodies stay kinematic until startBall, so physics cannot move the ball while it is
		// being placed or swung.
		_rBody.isKinematic = true;
		_twinBall.isKinematic = true;
		_heading = Vector3.zero;
		_isPinSoundAble = true;
		// Ends printFoot, the gutter camera move, any pending speed-down and the backswing
		// animation.
		StopAllCoroutines();
	}

	/// <summary>
	/// Gives recorded positions to GameManager and leaves MOVE. It neither zeroes velocity nor
	/// makes the bodies kinematic, so the ball keeps coasting; only FixedUpdate's control code
	/// stops acting.
	/// </summary>
	public void stopBall() {
		GameManager.Instance._sendVector.Clear();
		GameManager.Instance._sendVector.AddRange(_posList);
		
		ballStatus = BallStatus.STOP;
		_lastVelocityZ = 0f;
		StopAllCoroutines();
	}

	/// <summary>
	/// moveX becomes the initial sideways velocity and _speed the forward one. Positions are
	/// recorded only for a live multiplayer throw, never for AI or replay throws.
	/// </summary>
	public void startBall(float moveX) {
		Game.Instance.setLookSubcam(true);
		if (GameManager.Instance.gameMode == GameManager.GameModeType.MULTI && !this._isReplay && !this._isAI) {
			StartCoroutine(this.printFoot());
		}
		
		ballStatus = BallStatus.MOVE;
		_rBody.isKinematic = false;
		_twinBall.isKinematic = false;
		_backSwingHeight = 0f;
		// Clears tilt built up earlier, so steering starts from zero on every throw.
		_moveX = 0f;
		_rBody.velocity = new Vector3(moveX, 0, this._speed);
		// The twin starts straight ahead. From the next physics step its x becomes the negated x
		// of the main ball.
		if (_twinBall.gameObject.activeSelf) {
			_twinBall.velocity = new Vector3(0, 0, this._speed);
		}
		_lastPosition = transform.position;
		Game.Instance.hideItemBox();
		Game.Instance.stopAlertTimer();

		_audio.PlayOneShot(_soundBallThrow);
		_audio.clip = _soundBallRoll;
		_audio.Play();
		
		if (Game.Instance.ingameUI._tutorialPopup.gameObject.activeSelf) {
			Game.Instance.ingameUI.setTutorialStep(TutorialPopup.TUTORIAL_STEP.TILT);
		} else if (GameManager.Instance.gameMode == GameManager.GameModeType.STAGE && PlayerInfo.Instance.level <= 5
					&& Game.Instance.currentFrame == 0 && Game.Instance.currentRound == 0) {
			Game.Instance.showTiltTutorial();
		}
	}

	/// <summary>
	/// Because the ball's x is not added, the camera's x is just _cameraPosition.x clamped to ±0.7.
	/// Its z follows the ball until the cap for the current stage is reached.
	/// </summary>
	void Update(){
		if(Camera.main==null){
			return;
		}
		if (this.ballStatus == BallStatus.MOVE && !this._isGutter)
		{
			Vector3 cameraVec = Vector3.zero;
			cameraVec = _cameraPosition + new Vector3(0f, transform.position.y, transform.position.z);

			if (cameraVec.x > 0.7f)
			{
				cameraVec.x = 0.7f;
			}
			else if (cameraVec.x < -0.7f)
			{
				cameraVec.x = -0.7f;
			}

			// cameraVec is rebuilt from the ball's height every frame, so this only adds a
			// deltaTime fraction of the gap (about 1.7% at 60 fps) rather than easing
			// cumulatively.
			if (cameraVec.y != _size * 0.5f + _cameraPosition.y)
			{
				cameraVec.y += ((_size * 0.5f + _cameraPosition.y) - cameraVec.y) * Time.deltaTime;
			} 

			if (GameManager.Instance.isBonusStage)
			{
				if (cameraVec.z > 83f + _cameraPosition.z)
				{
					cameraVec.z = 83f + _cameraPosition.z;
				}
			}
			else
			{
				if (cameraVec.z > 98f + _cameraPosition.z)
				{
					cameraVec.z = 98f + _cameraPosition.z;
				}
			}
			
			if (Camera.main != null) {
				Camera.main.transform.position = cameraVec;
			}
			// Tilt is polled every frame, whether or not a touch event arrives.
			ballControl(TouchPhase.Began, 0, 0f, 0f, 0f, 0f);
		}
		else if (this._isGutter)
		{
			// Exact zero acts as a start guard: the coroutine's first step already moves the
			// camera's x away from 0, so later frames do not start it again.
			if (Camera.main.transform.position.x == 0)
			{
				StartCoroutine(gutterCameraMove());
			}
		}
	}

	/// <summary>
	/// Over one second, moves the camera to the side opposite the ball and turns it 8 degrees back
	/// toward the lane. For example, a ball at x = 0.5 sends the camera to x = -3.25 with yaw 8.
	/// The camera also moves forward by _cameraPosition.z.
	/// </summary>
	IEnumerator gutterCameraMove()
	{
		float time = 0f;
		float percent = 0f;
		Vector3 originPos = Camera.main.transform.position;
		Vector3 originRotate = Camera.main.transform.localEulerAngles;
		Vector3 targetPos = new Vector3(0f, originPos.y, originPos.z + _cameraPosition.z);
		Vector3 targetRotate = new Vector3(originRotate.x, originRotate.y, originRotate.z);
		if (this.transform.position.x > 0)
		{
			targetPos.x = -3.25f;
			targetRotate.y = 8f;
		}
		else
		{
			targetPos.x = 3.25f;
			targetRotate.y = -8f;
		}
		while (true)
		{
			time += Time.deltaTime;
			percent = time / 1f;
			if (percent > 1f)
			{
				percent = 1f;
			}
			Camera.main.transform.position = Vector3.Lerp(originPos, targetPos, percent);
			Camera.main.transform.localEulerAngles = Vector3.Lerp(originRotate, targetRotate, percent);
			if (time > 1f)
			{
				break;
			}
			yield return new WaitForEndOfFrame();
		}
		yield break;
	}

	/// <summary>
	/// Spin comes from displacement divided by the radius (giving radians) times 57.29578
	/// (degrees). For a 0.1 forward move with size 1: 0.1 / 0.5 = 0.2 rad, which is 11.46 degrees,
	/// times 0.2 gives 2.29 degrees at z = 0. The forward term then grows by z / 60, so it doubles
	/// at z = 60. The twin gets the opposite sideways spin.
	/// </summary>
	void FixedUpdate() {
		if (this.ballStatus != BallStatus.STAND_BY)
		{
			float z = (base.transform.position.z - this._lastPosition.z) / (this._size * 0.5f) * 57.29578f * MULTI_SPLIT_TIME;
			float x = (base.transform.position.x - this._lastPosition.x) / (this._size * 0.5f) * 57.29578f;
			z *= 1f + (base.transform.position.z / 60f);
			base.transform.Rotate(new Vector3(z, 0f, -x), Space.Self);
			this._twinBall.transform.Rotate(new Vector3(z, 0f, x), Space.Self);
			this._lastPosition = base.transform.position;
		}
		if (this.ballStatus != BallStatus.MOVE)
		{
			return;
		}
		// reset leaves this at 1.0. setReplay and setFollowRoute zero it, so route playback starts
		// at the beginning of its first segment.
		_time += Time.deltaTime;

		// With n = (Count - 6) / 4 middle segments: _count 0 plays the head, 1..n the middles, n +
		// 1 the tail, and anything higher moves straight along _heading. For 10 entries, n = 1:
		// head uses 0..2, middle 3..6, tail 7..9, and straight motion starts at _count 3.
		if (this._isAI) {
			if (this._list.Count == 0) {
				return;
			}
			
			// An if rather than a loop, so one step crosses at most one segment boundary.
			if (this._time >= COMPUTER_SPLIT_TIME) {
				_time -= COMPUTER_SPLIT_TIME;
				this._count++;
			}
			if (this._count >= (this._list.Count - 6) / 4 + 2) {
				this._rBody.MovePosition(this.transform.localPosition + (this._heading * this._speed * Time.deltaTime));
			} else {
				if (this._count == 0) {
					Vector3[] headPoints = new Vector3[] { this._list[0], this._list[1], this._list[2] };
					base.gameObject.transform.localPosition = Bezier.GetPosition(headPoints, headPoints.Length - 1, this._time / COMPUTER_SPLIT_TIME);
				} else if (this._count < ((this._list.Count - 6) / 4) + 1) {
					Vector3[] middlePoints = new Vector3[] { this._list[((this._count - 1) * 4) + 3], this._list[((this._count - 1) * 4) + 4], this._list[((this._count - 1) * 4) + 5], this._list[((this._count - 1) * 4) + 6] };
					base.gameObject.transform.localPosition = Bezier.GetPosition(middlePoints, middlePoints.Length - 1, this._time / COMPUTER_SPLIT_TIME);
				} else {
					Vector3[] tailPoints = new Vector3[] { this._list[this._list.Count - 3], this._list[this._list.Count - 2], this._list[this._list.Count - 1] };
					this._rBody.MovePosition(Bezier.GetPosition(tailPoints, tailPoints.Length - 1, this._time / COMPUTER_SPLIT_TIME));
				}
				// _heading only updates when z has changed, so a step without forward movement
				// keeps the previous direction.
				if (transform.position.z != this._position.z)
				{
					_heading = Vector3.Normalize(transform.position - this._position);
				}
				this._position = transform.localPosition;
			}
		} else if (this._isReplay) {
			if (this._list.Count <= 0) {
				return;
			}
			// The loop catches up after long frames. Each 0.2 s advances one sample, and the ball
			// is interpolated between neighbouring samples. Once the last sample is reached, it
			// stops being moved, though its status stays MOVE.
			while (this._time >= MULTI_SPLIT_TIME) {
				_time -= MULTI_SPLIT_TIME;
				this._count++;
			}
			if (this._list.Count > this._count + 1)
			{
				this._rBody.MovePosition(Vector3.Lerp(this._list[this._count], this._list[this._count + 1], (this._time / MULTI_SPLIT_TIME)));
			}
		} else {
			// In player mode, moving backwards calls stopBall, but the rest of this step still
			// runs. A gutter ball loses its sideways speed. Tilt adds _moveX * deltaTime, so
			// _moveX acts as a sideways acceleration. The 1.5 taken from y each step is an extra
			// downward pull.
			this._velocity = this._rBody.velocity;
			this._velocity_twin = this._twinBall.velocity;
			if (this._velocity.z < 0f) {
				this.stopBall();
			}
			if (this._isGutter) {
				this._velocity.x = 0f;
			} else if (this._isControl){
				this._velocity.x += this._moveX * Time.deltaTime;
			}
			this._velocity.y -= 1.5f;
			
			this._velocity_twin.x = this._velocity.x * -1f;
			this._velocity_twin.y = this._velocity.y;
			this._velocity_twin.z = this._velocity.z;
			
			this._rBody.velocity = this._velocity;
			this._twinBall.velocity = this._velocity_twin;

			if (Game.Instance.ingameUI._tutorialPopup.gameObject.activeSelf) {
				if (transform.localPosition.z > 60f) {
					Game.Instance.ingameUI.setTutorialStep(TutorialPopup.TUTORIAL_STEP.NONE);
				}
			}

			// Runs on every physics step while forward speed stays below 8, so onFinishLine
			// receives repeated calls.
			if (this._velocity.z < 8f)
			{
				Game.Instance.onFinishLine();
			}

			_totalTime += Time.deltaTime;
		}
	}
	
	/// <summary>
	/// Expects positions spaced MULTI_SPLIT_TIME apart, such as those printFoot records.
	/// </summary>
	public void replay(List<Vector3> route) {
		setReplay();
		this._list.Clear();
		this._list.AddRange(route);
		StartCoroutine(moveBeforeAiStart());
	}
	
	/// <summary>
	/// The route must hold at least three waypoints, because setBezierPoints reads route[0..2].
	/// </summary>
	public void startAi(List<Vector3> route) {
		setFollowRoute();
		setBezierPoints(route);
		StartCoroutine(moveBeforeAiStart());
	}
	
	void setReplay() {
		_isReplay = true;
		_time = 0f;
	}
	
	void setFollowRoute() {
		_isAI = true;
		_time = 0f;
	}
	
	/// <summary>
	/// Builds head (3), middles (4 each), tail (3) to match the segment indexing in FixedUpdate. It
	/// reads route[0..2], so the route needs at least 3 points. With 4 route points the list
	/// holds 3 + 4 + 3 = 10 entries, giving one middle segment.
	/// </summary>
	void setBezierPoints(List<Vector3> route) {
		_list.Clear();
		_list.Add(route[0]);
		Vector3[] controlPositions = getControlPosition(route[1], route[0], route[2]);
		_list.Add(controlPositions[0]);
		_list.Add(route[1]);
		// Each middle segment is route[i], the outgoing handle of route[i], the incoming handle of
		// route[i+1], then route[i+1]. With exactly three waypoints the loop never runs and the
		// list holds 6 entries, so n = 0: _count 0 plays the head and _count 1 the tail.
		for (int i = 1; i < route.Count - 2; i++) {
			_list.Add(route[i]);
			_list.Add(controlPositions[1]);
			controlPositions = getControlPosition(route[i + 1], route[i], route[i + 2]);
			_list.Add(controlPositions[0]);
			_list.Add(route[i + 1]);
		}
		_list.Add(route[route.Count - 2]);
		_list.Add(controlPositions[1]);
		_list.Add(route[route.Count - 1]);
	}
	
	/// <summary>
	/// Control points for the curve through current, placed along (nextPoint - prevPoint) and split
	/// by the ratio of the neighbouring distances. If current, prevPoint and nextPoint coincide, a+b
	/// is zero and the result is NaN.
	/// </summary>
	Vector3[] getControlPosition(Vector3 current, Vector3 prevPoint, Vector3 nextPoint) {
		float control = 0.5f;
		Vector3[] positions = new Vector3[2];
		float a = Vector3.Distance(current, prevPoint);
		float b = Vector3.Distance(current, nextPoint);
		// For a = 3 and b = 1: prev = 0.75 and next = 0.25. The incoming handle then sits 0.375 of
		// the tangent before current and the outgoing handle 0.125 after it, so the handle is
		// longer on the side of the farther neighbour.
		float prev = a/(a+b);
		float next = b/(a+b);
		Vector3 tangent = nextPoint - prevPoint; 
		
		float fx = current.x - (prev * tangent.x * control);
		float fy = current.y - (prev * tangent.y * control);
		float fz = current.z - (prev * tangent.z * control);
		
		float lx = current.x + (next * tangent.x * control);
		float ly = current.y + (next * tangent.y * control);
		float lz = current.z + (next * tangent.z * control);
		
		positions[0] = new Vector3(fx, fy, fz);
		positions[1] = new Vector3(lx, ly, lz);
		return positions;
	}

	/// <summary>
	/// Raises the ball by half the growth so its bottom stays level, so 1 to 2 lifts it by 0.5.
	/// Shrinking does not lower it. The twin is rescaled but not moved.
	/// </summary>
	public void setScale(float scale) {
		Vector3 ballPosition = transform.localPosition;
		if (scale > _size) {
			ballPosition.y += (scale - _size) * 0.5f;
		}

		transform.localPosition = ballPosition;
		_size = scale;
		transform.localScale = new Vector3(_size, _size, _size);
		_twinBall.transform.localScale = new Vector3(_size, _size, _size);
	}

	/// <summary>
	/// The twin is placed at the main ball's position mirrored across x = 0.
	/// </summary>
	public void setTwinBall(bool enable) {
		_twinBall.gameObject.SetActive(enable);
		if (enable) {
			Vector3 position = transform.position;
			position.x *= -1f;
			_twinBall.transform.position = position;
		}
	}

	public void setGhostBall(bool enable) {
		if (enable) {
			gameObject.layer = LayerMask.NameToLayer("GhostBall");
			// Renderer.material gives this object its own material instance, so only this ball
			// turns semi-transparent (alpha about 0.39).
			GetComponent<MeshRenderer>().material.color = new Color(1f, 1f, 1f, 0.3921f);
		} else {
			gameObject.layer = LayerMask.NameToLayer("Ball");
			GetComponent<MeshRenderer>().material.color =Color.white;
		}

	}

	/// <summary>
	/// After a 5 s wait on the computer's first round, this slides x from the spawn point to the
	/// first route point over 0.5 s. It plays the backswing curve forward over BACKSWING_TIME, then
	/// backward, and finally throws straight with startBall(0). It yields once per frame and sets
	/// the transform directly.
	/// </summary>
	IEnumerator moveBeforeAiStart() {
		if (_list.Count == 0) {
			yield break;
		} else if (GameManager.Instance.isComputer && Game.Instance.currentRound == 0) {
			yield return new WaitForSeconds(5.0f);
		} 

		bool isActionFinish = false;
		bool isMovePosition = true;
		float xPosTime = 0;
		float bezTime = 0;
		Vector3 currentPosition = new Vector3(0, this._size * 0.5f, 0);
		float positionX = 0;
		bool isReverse = false;
		while (!isActionFinish) {
			xPosTime += Time.deltaTime;
			bezTime += Time.deltaTime;

			if (isMovePosition) {
				if (xPosTime > 0.5f) {
					positionX = _list[0].x;
					isMovePosition = false;
				} else {
					positionX = Mathf.Lerp(_createPosition.position.x, _list[0].x, xPosTime/0.5f);
				}
			}
			if (isReverse) {
				if (this._size == Def.BALL_SIZE_DEFAULT) {
					currentPosition = Bezier.GetPosition(this._backSwing, 1f - bezTime / Def.BACKSWING_TIME);
				} else {
					currentPosition = Bezier.GetPosition(this._backSwingBig, 1f - bezTime / Def.BACKSWING_TIME);
				}
				if (bezTime > Def.BACKSWING_TIME) {
					isActionFinish = true;
				}
			} else {
				if (this._size == Def.BALL_SIZE_DEFAULT) {
					currentPosition = Bezier.GetPosition(this._backSwing, bezTime / Def.BACKSWING_TIME);
				} else {
					currentPosition = Bezier.GetPosition(this._backSwingBig, bezTime / Def.BACKSWING_TIME);
				}
				if (bezTime > Def.BACKSWING_TIME) {
					bezTime = 0f;
					isReverse = true;
				}
			}
			currentPosition.x = positionX;
			transform.position = currentPosition;
			yield return null;
		}
		startBall(0);
	}
	
	/// <summary>
	/// Doubles the forward speed, capped by _speedUpLimit. The first uncapped boost sets the cap to
	/// its own result. For example, 20 becomes 40 with a cap of 40, and a further overlapping pad
	/// at 40 stays at 40. _speedUpLevel counts the pads the ball is inside.
	/// </summary>
	void setSpeedUp() {
		float velocityZ = _rBody.velocity.z * 2f;
		if (velocityZ > _speedUpLimit) {
			velocityZ = _speedUpLimit;
		} else {
			_speedUpLimit = velocityZ;
		}
		_rBody.velocity = new Vector3(_rBody.velocity.x, _rBody.velocity.y, velocityZ);
		_speedUpLevel++;
	}
	
	/// <summary>
	/// Half a second after leaving a pad, the level drops by one. When no pads remain, forward
	/// speed goes back to half the cap (40 gives 20). That value is also stored as _lastVelocityZ,
	/// so later landings restore it.
	/// </summary>
	IEnumerator setSpeedDown() {
		yield return new WaitForSeconds(0.5f);
		_speedUpLevel--;
		if (_speedUpLevel <= 0) {
			_speedUpLevel = 0;
			_lastVelocityZ = _speedUpLimit  * 0.5f;
			_rBody.velocity = new Vector3(_rBody.velocity.x, _rBody.velocity.y, _lastVelocityZ);
		}
	}
	
	public bool hasBezierData() {
		return _list.Count > 0;
	}

	/// <summary>
	/// index must be a valid position in _ballTexture; the same index picks the BallPower setup of
	/// both balls.
	/// </summary>
	public void ballChanged(int index) {
		GetComponent<Renderer>().material.mainTexture = this._ballTexture[index];
		_twinBall.GetComponent<Renderer>().material.mainTexture = this._ballTexture[index];
		
		_ballPower.onChangeBall(index);
		_twinBallPower.onChangeBall(index);
	}

	
	/// <summary>
	/// int.MaxValue converted to float means no cap until the first boost.
	/// </summary>
	private float _speedUpLimit = int.MaxValue;
	
	/// <summary>
	/// Lets the pin sound play once per throw; reset enables it again.
	/// </summary>
	private bool _isPinSoundAble = true;

	void OnCollisionEnter(Collision other) {
		// _velocity holds the x and y from the last player-mode FixedUpdate. Only the forward
		// speed saved at take-off is restored.
		if (_ballStatus == BallStatus.MOVE && other.gameObject.layer == LayerMask.NameToLayer("Ground") && _lastVelocityZ > 0.1f) {
			_rBody.velocity = new Vector3(_velocity.x, _velocity.y, _lastVelocityZ);
		}
		if (other.gameObject.CompareTag("Gutter")) {
			// The flag stays set until reset. It zeroes sideways velocity, switches the camera to
			// its gutter move and forces forward speed to 1.2 × _speed.
			_isGutter = true;
			Vector3 velocity = _rBody.velocity;
			velocity.z = _speed * 1.2f;
			_rBody.velocity = velocity;
			if (_audio.isPlaying) {
				_audio.Stop();
			}
			_audio.PlayOneShot(_soundBallGutter);
			_audio.clip = _soundBallGutterRoll;
			_audio.Play();
		}
		if (other.gameObject.layer == LayerMask.NameToLayer("Obstacle")) {
			return;
		}
		if (other.gameObject.layer == LayerMask.NameToLayer("Pin")) {
			if (this._isPinSoundAble)
			{
				this._isPinSoundAble = false;
				this._audio.PlayOneShot(this._soundPin, 0.3f);
			}
		}
	}

	void OnCollisionExit(Collision other) {
		if (_ballStatus == BallStatus.MOVE && other.gameObject.layer == LayerMask.NameToLayer("Ground")) {
			// Saves the forward speed from the last FixedUpdate as the ball leaves the ground.
			_lastVelocityZ = _velocity.z;
		}
	}

	void OnTriggerEnter(Collider other) {
		if (other.gameObject.CompareTag("SpeedUp")) {
			setSpeedUp();
		}
	}

	void OnTriggerExit(Collider other) {
		if (other.gameObject.CompareTag("SpeedUp")) {
			StartCoroutine(setSpeedDown());
		}
	}
	
	/// <summary>
	/// A drag moves the backswing parameter by dy / 0.2. From 0 to 1 it places the ball on the
	/// curve. Below 0 it keeps the ball at rest height with z = -height (so -0.3 gives z 0.3).
	/// Below -0.5 it throws. Sideways drag moves x by 4 × dx, clamped to ±1.4. For multiplayer
	/// input, touches only raise an alert.
	/// </summary>
	private void touch(TouchPhase phase, int id, float x, float y, float dx, float dy) {
		if (Game.Instance.currentPlayer == Def.PLAYER_MULTI) {
			if (phase == TouchPhase.Began) {
				Game.Instance.ingameUI.controlDisableAlert();
			}
			return;
		}
		if (ballStatus == BallStatus.STAND_BY) {
			if (phase == TouchPhase.Ended) {
				if (Game.Instance.currentPlayer == Def.PLAYER_1 || Game.Instance.currentPlayer == Def.PLAYER_2) {
					if (this._backSwingHeight > 1f) {
						this._backSwingHeight = 1f;
					} else if (this._backSwingHeight < 0f) {
						this._backSwingHeight = 0f;
					}
				}
			} else {
				this._backSwingHeight -= dy / 0.2f;
				Vector3 pos = Vector3.zero;
				if (this._backSwingHeight > 1) {
					this._backSwingHeight = 1;
					if (this._size == Def.BALL_SIZE_DEFAULT) {
						pos = Bezier.GetPosition(this._backSwing, this._backSwingHeight);
					} else {
						pos = Bezier.GetPosition(this._backSwingBig, this._backSwingHeight);
					}
				} else if (this._backSwingHeight >= 0) {
					if (this._size == Def.BALL_SIZE_DEFAULT) {
						pos = Bezier.GetPosition(this._backSwing, this._backSwingHeight);
					} else {
						pos = Bezier.GetPosition(this._backSwingBig, this._backSwingHeight);
					}
				}
				if (this._backSwingHeight >= 0) {
					transform.position = new Vector3(transform.position.x, pos.y, pos.z);
				} else {
					transform.position = new Vector3(transform.position.x, this._size * 0.5f, Mathf.Lerp(0f, 1f, -this._backSwingHeight));	
				}
				
				this._position = transform.localPosition;
				this._position.x += dx * 4f;
				if (this._position.x < -1.4f) {
					this._position.x = -1.4f;
				} else if (this._position.x > 1.4f) {
					this._position.x = 1.4f;
				}
				transform.localPosition = this._position;
				if (_twinBall.gameObject.activeSelf) {
					_twinBall.transform.localPosition = new Vector3(-this._position.x, this._position.y, this._position.z);
				}

				if (this._backSwingHeight < -0.5f) {
					// dx × 70, clamped to ±7, so dx = 0.05 gives a sideways launch speed of 3.5.
					float velocityX = dx * 20f * 35 / 10;
					if (velocityX > 7f) {
						velocityX = 7f;
					} else if (velocityX < -7f) {
						velocityX = -7f;
					}
					startBall(velocityX);
					ballStatus = BallStatus.MOVE;
				}
			}
			if (Game.Instance.ingameUI._tutorialPopup.gameObject.activeSelf) {
				if (phase == TouchPhase.Began) {
					Game.Instance.ingameUI.setTutorialStep(TutorialPopup.TUTORIAL_STEP.BALL_POSITION);
				} else if (phase == TouchPhase.Ended) {
					Game.Instance.ingameUI.setTutorialStep(TutorialPopup.TUTORIAL_STEP.TOUCH);
				}
			}
		} else {
			ballControl(phase, id, x, y, dx, dy);
		}
	}
	
	/// <summary>
	/// The touch arguments are ignored; only the accelerometer's x is read.
	/// </summary>
	void ballControl(TouchPhase phase, int id, float x, float y, float dx, float dy) {
        setX(Input.acceleration.x);
	}
	
	/// <summary>
	/// Tilt within ±0.1 clears steering entirely. Beyond that, ±_accelerator × deltaTime is added
	/// (25 × 0.0167 ≈ 0.42 per frame) and clamped to ±BALL_X_LIMIT. It runs from Update and from
	/// touch events, so frames with touches add more.
	/// </summary>
	void setX(float x) {
		if (ballStatus == BallStatus.STOP) {
			return;
		}
		if (Game.Instance.currentPlayer != Def.PLAYER_1 && Game.Instance.currentPlayer != Def.PLAYER_2) {
			return;
		}
		if (x <= -0.1f) {
			x = -this._accelerator;
		} else if (x >= 0.1f) {
			x = this._accelerator;
		} else {
			_isControl = false;
            _moveX = 0;
            return;
        }
		_isControl = true;
		_moveX += x * Time.deltaTime;
		if (_moveX > Def.BALL_X_LIMIT) {
			_moveX = Def.BALL_X_LIMIT;
		} else if (_moveX < -Def.BALL_X_LIMIT) {
			_moveX = -Def.BALL_X_LIMIT;
		}
	}

	/// <summary>
	/// Records one position right away and then one every 0.2 s. It never ends by itself; stopBall
	/// or reset stops it.
	/// </summary>
	IEnumerator printFoot()
	{
		while (true)
		{
			_posList.Add(this.gameObject.transform.position);
			yield return new WaitForSeconds(MULTI_SPLIT_TIME);
		}
	}

	/// <summary>
	/// Indexed by ballChanged; its length is BALL_PRODUCT_COUNT.
	/// </summary>
	[SerializeField]private Texture[] _ballTexture = new Texture[Def.BALL_PRODUCT_COUNT];
}
