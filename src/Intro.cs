using UnityEngine;

/// <summary>
/// First scene's script: readies the device bridge and the saved player, then opens the main menu.
/// </summary>
public class Intro : MonoBehaviour {

	void Start() {
		// Makes the Adapter, which the activity's callbacks look for, and sets the text language
		// before any text is shown.
		GameManager.Instance.myLanguage = Adapter.Instance.getLanguageCode ();

		PlayerInfo.Instance.load ();

		UIManager.Instance.changeScene (Def.SCENE_MAIN);
	}
}
