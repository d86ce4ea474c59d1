/*
 * Shows a localized alert for one of two conditions, chosen by the integer passed to
 * setExtraValue. A network disconnect freezes game time until the back key or cancel returns to
 * the main scene and counts a loss. A game-center alert only closes itself.
 */
using UnityEngine;
using UnityEngine.UI;


public class AlertPopup : UIScreen
{
	public enum ALERT_TYPE
	{
		NETWORK_DISCONNECT,
		GAMECENTER_REQUIRED
	}


	[SerializeField] private Text _text;

	private ALERT_TYPE _type;

	public override void setExtraValue(int extraValue)
	{
		// The integer is cast straight to ALERT_TYPE. A value outside both cases sets no text, and
		// backkey then only plays the sound.
		_type = (ALERT_TYPE)extraValue;

		switch (_type) {
			case AlertPopup.ALERT_TYPE.NETWORK_DISCONNECT:
				_text.text = XmlLocalization.GetValue(35);

				// Setting timeScale to 0 pauses time-driven play behind the alert. backkey sets it
				// back to 1 before changing scene.
				Time.timeScale = 0;
				break;
			case AlertPopup.ALERT_TYPE.GAMECENTER_REQUIRED:
				_text.text = XmlLocalization.GetValue(38);
				break;
		}
	}

	public void cancel()
	{
		backkey();
	}

	public override bool backkey()
	{
		SoundManager.PlaySound(_soundButton, 1);

		switch (_type) {
			case AlertPopup.ALERT_TYPE.NETWORK_DISCONNECT:
				Time.timeScale = 1;
				PlayerInfo.Instance.lose += 1;

				UIManager.Instance.changeScene("MainScene");
				break;
			case AlertPopup.ALERT_TYPE.GAMECENTER_REQUIRED:
				close();
				break;
		}

		return true;
	}
}
