using UnityEngine;

/// <summary>
/// 던진 공의 효과. 공(쌍둥이 공)과 같은 GameObject에 붙어, 장착한 공 번호의 효과
/// _effects[공 번호]를 공이 던져진 동안(Rigidbody가 kinematic이 아닌 동안) 보여준다.
/// 10개의 공은 텍스처와 값만 다르므로, 효과도 공마다 하나씩이다.
/// </summary>
public class BallPower : MonoBehaviour {

	[SerializeField]private GameObject[] _effects = new GameObject[Def.BALL_PRODUCT_COUNT];

	private int _ballIndex = 0;
	private bool _isShow = false;
	private Rigidbody _rBody;

	/// <summary>
	/// 공을 다시 놓을 때. 효과를 끄고, 다음에 던질 때 다시 켠다.
	/// </summary>
	public void reset() {
		_isShow = false;
		refreshEffect();
	}

	public void onChangeBall(int ball) {
		if (ball < 0 || ball >= _effects.Length) {
			return;
		}
		_ballIndex = ball;
		refreshEffect();
	}

	void Update() {
		if (_rBody == null) {
			_rBody = GetComponent<Rigidbody>();
			if (_rBody == null) {
				return;
			}
		}

		// MoveBall.startBall이 공을 풀고(isKinematic = false), reset이 다시 묶는다.
		bool isThrown = !_rBody.isKinematic;
		if (isThrown != _isShow) {
			_isShow = isThrown;
			refreshEffect();
		}
	}

	private void refreshEffect() {
		for (int i = 0; i < _effects.Length; i++) {
			if (_effects[i] != null) {
				_effects[i].SetActive(_isShow && i == _ballIndex);
			}
		}
	}
}
