using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Emote button with a 10 second cooldown after each send.
/// </summary>
public class MessageButton : MonoBehaviour 
{
	[SerializeField] int _messageType;
	[SerializeField] MessageManager _manager;

	private float _lastMessagingTime;

	void OnEnable()
	{
		// The coroutine stops while disabled, so on re-enable the button is unlocked here if the
		// cooldown has passed, and otherwise the wait for the rest of it starts again.
		if(Time.time >= _lastMessagingTime + 10.0f)
		{
			this.GetComponent<Button>().interactable = true;
		}
		else
		{
			StartCoroutine(reactivateButton());
		}
	}

	public void OnClick()
	{
		this.GetComponent<Button>().interactable = false;
		_manager.createMessageBox(_messageType);
		_lastMessagingTime = Time.time;
		StartCoroutine(reactivateButton());
	}

	private IEnumerator reactivateButton()
	{
		yield return new WaitForSeconds(_lastMessagingTime + 10.0f - Time.time);
		this.GetComponent<Button>().interactable = true;
	}
}
