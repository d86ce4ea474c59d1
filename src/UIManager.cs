using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

/// <summary>
/// Scene-persistent switchboard for scenes, screens and popups. Screens and popups are objects of
/// the loaded scene, looked up by their GameObject name; the back key goes to the top popup, or to
/// the current screen when no popup is open.
/// </summary>
public class UIManager : MonoBehaviour {

	/// <summary>
	/// One open popup, with the popups it hid when it was opened over them.
	/// </summary>
	private class PopupEntry {
		public UIScreen _popup;
		public List<UIScreen> _hidden = new List<UIScreen> ();

		public PopupEntry(UIScreen popup) {
			_popup = popup;
		}
	}

	private static UIManager _instance = null;
	/// <summary>
	/// Creates itself on first access and survives scene loads, like GameManager.
	/// </summary>
	public static UIManager Instance {
		get {
			if (_instance == null) {
				GameObject go = new GameObject ("UIManager");
				_instance = go.AddComponent<UIManager> ();
				DontDestroyOnLoad (go);
			}

			return _instance;
		}
	}

	/// <summary>
	/// Open popups, the last one on top.
	/// </summary>
	private List<PopupEntry> _popups = new List<PopupEntry> ();

	/// <summary>
	/// Screens of the loaded scene by name; only one of them is shown at a time.
	/// </summary>
	private Dictionary<string, UIScreen> _screens = new Dictionary<string, UIScreen> ();

	private UIScreen _currentScreen = null;

	void Update() {
		// Android's back button arrives as Escape. Update still runs while timeScale is 0, so the
		// back key works in the pause popup too.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			backkey ();
		}
	}

	/// <summary>
	/// The engine loads the scene at the start of the next frame. The popups and screens of the scene
	/// left are destroyed with it and dropped from here when next looked at (removeClosedPopups,
	/// forgetDestroyedScreens), while the new scene registers its own screens as it wakes. A scene that
	/// cannot be loaded (MoreScene, whose SDK is absent) leaves everything as it was.
	/// </summary>
	public void changeScene(string sceneName) {
		SceneManager.LoadScene (sceneName);
	}

	/// <summary>
	/// Opens the popup object of that name over the scene and hands it extraValue (ShopPopup's tab,
	/// ChoicePopup's and AlertPopup's mode; 0 when the caller gives none). With isHideOthers false the
	/// popups already open stay shown beneath it (a choice over the shop or the pause popup); with true
	/// they are hidden while it is open and shown again when it closes (the full shop popups). A popup
	/// that is already open is brought to the top and given the new value.
	/// </summary>
	public void showPopup(string popupName, int extraValue = 0, bool isHideOthers = false) {
		UIScreen popup = findScreen (popupName);
		if (popup == null) {
			Debug.LogWarning (string.Format ("UIManager: no popup named {0} in this scene", popupName));
			return;
		}

		removeClosedPopups ();

		PopupEntry entry = null;
		for (int i = 0; i < _popups.Count; i++) {
			if (_popups[i]._popup == popup) {
				// Keeps what it hid before, so those come back when it finally closes.
				entry = _popups[i];
				_popups.RemoveAt (i);
				break;
			}
		}
		if (entry == null) {
			entry = new PopupEntry (popup);
		}

		if (isHideOthers) {
			for (int i = 0; i < _popups.Count; i++) {
				UIScreen other = _popups[i]._popup;
				if (other != null && other.gameObject.activeSelf) {
					other.gameObject.SetActive (false);
					entry._hidden.Add (other);
				}
			}
		}

		_popups.Add (entry);

		// Enabled first, so OnEnable has run when the popup takes its value.
		popup.gameObject.SetActive (true);
		popup.setExtraValue (extraValue);
	}

	/// <summary>
	/// Closes the top popup and shows again the popups it hid.
	/// </summary>
	public void closePopup() {
		removeClosedPopups ();

		if (_popups.Count == 0) {
			return;
		}

		PopupEntry entry = _popups[_popups.Count - 1];
		_popups.RemoveAt (_popups.Count - 1);

		entry._popup.gameObject.SetActive (false);
		restoreHidden (entry);
	}

	public bool isAlreadyPopup() {
		removeClosedPopups ();

		return _popups.Count > 0;
	}

	/// <summary>
	/// Screens register themselves when they wake; the first one of a scene is its current screen.
	/// </summary>
	public void registScreen(string screenName, UIScreen screen) {
		forgetDestroyedScreens ();

		_screens[screenName] = screen;

		if (_currentScreen == null) {
			_currentScreen = screen;
		}
	}

	/// <summary>
	/// Shows the named screen and hides the other screens of the scene. A screen that does not
	/// register itself (ProfileUI) is looked up by its object name and registered here.
	/// </summary>
	public void showScreen(string screenName) {
		forgetDestroyedScreens ();

		UIScreen screen = null;
		if (!_screens.TryGetValue (screenName, out screen) || screen == null) {
			screen = findScreen (screenName);
			if (screen == null) {
				Debug.LogWarning (string.Format ("UIManager: no screen named {0} in this scene", screenName));
				return;
			}
			_screens[screenName] = screen;
		}

		// A copy, because a screen waking up below may register itself while this runs.
		List<UIScreen> screens = new List<UIScreen> (_screens.Values);
		for (int i = 0; i < screens.Count; i++) {
			if (screens[i] != null && screens[i] != screen) {
				screens[i].gameObject.SetActive (false);
			}
		}

		_currentScreen = screen;
		screen.gameObject.SetActive (true);
	}

	/// <summary>
	/// Closing a screen goes one level up: another screen of the main scene returns to the main menu,
	/// the main menu asks whether to quit, and a screen of any other scene returns to MainScene.
	/// </summary>
	public void closeScene() {
		forgetDestroyedScreens ();

		UIScreen mainMenu = null;
		_screens.TryGetValue (Def.UI_MAINMENU, out mainMenu);

		if (mainMenu != null && _currentScreen == mainMenu) {
			showPopup (Def.POPUP_QUIT);
		} else if (mainMenu != null) {
			showScreen (Def.UI_MAINMENU);
		} else {
			changeScene (Def.SCENE_MAIN);
		}
	}

	/// <summary>
	/// 백키: the top popup handles it, or else the current screen.
	/// </summary>
	private void backkey() {
		removeClosedPopups ();

		if (_popups.Count > 0) {
			_popups[_popups.Count - 1]._popup.backkey ();
		} else if (_currentScreen != null && _currentScreen.gameObject.activeInHierarchy) {
			_currentScreen.backkey ();
		}
	}

	/// <summary>
	/// Drops top entries whose popup was destroyed or switched off without closePopup, so the stack
	/// follows what is really open.
	/// </summary>
	private void removeClosedPopups() {
		while (_popups.Count > 0) {
			PopupEntry entry = _popups[_popups.Count - 1];
			if (entry._popup != null && entry._popup.gameObject.activeSelf) {
				break;
			}
			_popups.RemoveAt (_popups.Count - 1);
			restoreHidden (entry);
		}
	}

	/// <summary>
	/// Screens of a scene that was left are destroyed objects (== null) and are forgotten.
	/// </summary>
	private void forgetDestroyedScreens() {
		List<string> names = new List<string> (_screens.Keys);
		for (int i = 0; i < names.Count; i++) {
			if (_screens[names[i]] == null) {
				_screens.Remove (names[i]);
			}
		}
	}

	private void restoreHidden(PopupEntry entry) {
		for (int i = 0; i < entry._hidden.Count; i++) {
			if (entry._hidden[i] != null) {
				entry._hidden[i].gameObject.SetActive (true);
			}
		}
		entry._hidden.Clear ();
	}

	/// <summary>
	/// Finds a screen or popup of the loaded scenes by its object name, inactive ones included.
	/// </summary>
	private UIScreen findScreen(string objectName) {
		UIScreen[] screens = Resources.FindObjectsOfTypeAll<UIScreen> ();
		for (int i = 0; i < screens.Length; i++) {
			if (screens[i] != null && screens[i].gameObject.name == objectName) {
				return screens[i];
			}
		}
		return null;
	}
}
