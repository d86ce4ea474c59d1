/*
 * Base for screens and popups. close plays the button sound, then asks UIManager to close either a
 * popup or a scene depending on _isPopup. backkey closes by default and returns true.
 * setExtraValue is an empty hook that subclasses override to read an integer setup value.
 */
using UnityEngine;

public class UIScreen : MonoBehaviour
{
	[SerializeField] private bool _isPopup = false;
	[SerializeField] protected AudioClip _soundButton = null;

	public void changeScene(string sceneName)
	{
		UIManager.Instance.changeScene(sceneName);
	}

	public virtual void close()
	{
		SoundManager.PlaySound(_soundButton, 1);

		if (_isPopup) {
			UIManager.Instance.closePopup();
		} else {
			UIManager.Instance.closeScene();
		}
	}

	public virtual bool backkey()
	{

		close();
		return true;
	}

	public virtual void setExtraValue(int extraValue)
	{
	}
}
