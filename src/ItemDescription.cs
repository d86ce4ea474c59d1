/*
 * A tooltip that shows localized description text and sizes its background to fit. It closes
 * itself 2.5 seconds after each request. It keeps the opener's callback so it can switch off that
 * box's hint icon.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ItemDescription : MonoBehaviour 
{
	[SerializeField] Image _background;
	[SerializeField] Text _itemDescription;

	public delegate void helpButtonHandler(bool isEnable);
	private helpButtonHandler _callback;

	public void setItemDescription(int descriptionId, helpButtonHandler callback)
	{
		// The box that asked before is told to turn its hint off before the new caller takes over.
		if(_callback != null)
		{
			_callback(false);	// 이전꺼 닫고
			_callback = null;
		}
		_callback = callback;

		// Restarts the timer, so every new description stays up for the full 2.5 seconds.
		StopAllCoroutines();
		StartCoroutine(closePopup());

		_itemDescription.text = XmlLocalization.GetValue(descriptionId);
		setWindowSize();
	}

	public void close()
	{
		if(_callback != null)
		{
			_callback(false);
			_callback = null;
		}
		this.gameObject.SetActive(false);
	}

	private void setWindowSize()
	{
		float width = _itemDescription.preferredWidth;
		float height = _itemDescription.preferredHeight;
		if(width > _itemDescription.rectTransform.rect.width)
		{
			width = _itemDescription.rectTransform.rect.width;
		}
		// Width is capped at the text rect's width before 50 is added for padding. For example,
		// preferred width 600 with a rect width of 400 gives a background 450 wide.
		width += 50f;
		height += 50f;
		_background.rectTransform.sizeDelta = new Vector2(width, height);
	}

	private IEnumerator closePopup()
	{
		yield return new WaitForSeconds(2.5f);

		close();
	}
}
