using UnityEngine;

/// <summary>
/// Scene-persistent source of touch and key events. Each frame it hands on the engine's touches, or
/// the left mouse button when there are none, with positions and the frame's movement as fractions
/// of the screen (0..1 from the bottom left).
/// </summary>
public class InputManager : MonoBehaviour {

	public delegate void touchDelegate(TouchPhase phase, int id, float x, float y, float dx, float dy);
	public delegate void keyDelegate(KeyCode keyCode);

	public event touchDelegate touchEvent;
	public event keyDelegate keyEvent;

	private static InputManager _instance = null;
	/// <summary>
	/// Creates itself on first access and survives scene loads, like GameManager.
	/// </summary>
	public static InputManager Instance {
		get {
			if (_instance == null) {
				GameObject go = new GameObject ("InputManager");
				_instance = go.AddComponent<InputManager> ();
				DontDestroyOnLoad (go);
			}

			return _instance;
		}
	}

	/// <summary>
	/// Keys passed on to keyEvent; Escape is Android's back button.
	/// </summary>
	private static readonly KeyCode[] KEYS = { KeyCode.Escape };

	private Vector3 _lastMousePosition;

	void Update() {
		if (Input.touchCount > 0) {
			for (int i = 0; i < Input.touchCount; i++) {
				Touch touch = Input.GetTouch (i);
				sendTouch (touch.phase, touch.fingerId, touch.position.x, touch.position.y, touch.deltaPosition.x, touch.deltaPosition.y);
			}
		} else {
			updateMouse ();
		}

		for (int i = 0; i < KEYS.Length; i++) {
			if (Input.GetKeyDown (KEYS[i]) && keyEvent != null) {
				keyEvent (KEYS[i]);
			}
		}
	}

	/// <summary>
	/// The mouse as one finger (id 0): pressed is Began, held is Moved, released is Ended. The
	/// movement is measured from the last frame's position.
	/// </summary>
	private void updateMouse() {
		Vector3 position = Input.mousePosition;
		float dx = position.x - _lastMousePosition.x;
		float dy = position.y - _lastMousePosition.y;

		if (Input.GetMouseButtonDown (0)) {
			sendTouch (TouchPhase.Began, 0, position.x, position.y, 0f, 0f);
		} else if (Input.GetMouseButton (0)) {
			sendTouch (TouchPhase.Moved, 0, position.x, position.y, dx, dy);
		} else if (Input.GetMouseButtonUp (0)) {
			sendTouch (TouchPhase.Ended, 0, position.x, position.y, dx, dy);
		}

		_lastMousePosition = position;
	}

	/// <summary>
	/// Pixels become fractions of the screen, so a drag means the same on every resolution.
	/// </summary>
	private void sendTouch(TouchPhase phase, int id, float x, float y, float dx, float dy) {
		if (touchEvent == null) {
			return;
		}

		float width = Screen.width > 0 ? Screen.width : 1f;
		float height = Screen.height > 0 ? Screen.height : 1f;

		touchEvent (phase, id, x / width, y / height, dx / width, dy / height);
	}
}
