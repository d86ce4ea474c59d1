/*
 * Makes a camera follow a target down the lane while the look-at flag is on. Awake stores the
 * starting rotation and field of view, and reset restores them.
 */
using UnityEngine;

public class SubCameraController : MonoBehaviour
{
	[SerializeField] private Transform _target;
	/// <summary>
	/// This field is static, so setLookAt and reset on any instance change it for every instance.
	/// </summary>
	[SerializeField] private static bool _lookAt = false;
	public Camera _camera;


	private Vector3 _originRotate = Vector3.zero;
	private float _originFov = 60f;

	void Awake()
	{
		_originRotate = transform.localEulerAngles;
		_originFov = GetComponent<Camera>().fieldOfView;
	}

	public void reset()
	{
		_lookAt = false;
		transform.localEulerAngles = _originRotate;
		GetComponent<Camera>().fieldOfView = _originFov;
	}

	public void setLookAt(bool isLookAt)
	{
		_lookAt = isLookAt;
	}


	void Update()
	{
		if (!_lookAt) {
			return;
		}

		// Mathf.Lerp clamps t, so the aim height rises from 0.5 to 4 as target z goes from 0 to
		// 60, then stays at 4. For example, z=30 gives 2.25.
		transform.LookAt(new Vector3(0, Mathf.Lerp(0.5f, 4f, _target.position.z / 60f), _target.position.z));
		// The view narrows from the starting field of view toward 7 along Utils.EaseOut of the
		// same z/60 ratio.
		GetComponent<Camera>().fieldOfView = Mathf.Lerp(_originFov, 7f, Utils.EaseOut(_target.position.z / 60f));
	}
}
