/*
 * A message bubble with an icon, shown in either the player's or the opponent's style. It hands
 * itself back to its manager once _limitTime seconds have passed.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageBox : MonoBehaviour 
{
	[SerializeField] Image _imgIcon;
	[SerializeField] float _limitTime = 3f;
	/// <summary>
	/// setMessage uses the message type as an index into this list.
	/// </summary>
	[SerializeField] Sprite[] _sprIconList = new Sprite[8];

	[SerializeField] GameObject _myBG;
	[SerializeField] GameObject _enemyBG;
	private float _time;
	[HideInInspector] public MessageManager _msgManager;

	void OnEnable()
	{
		// Resets the timer so that a reused bubble gets its full display time again.
		_time = 0.0f;
	}

	void Update()
	{
		_time += Time.deltaTime;

		// This check runs every frame, so once the time is up it calls the manager each frame
		// until the manager deactivates the object.
		if(_time >= _limitTime && _msgManager != null)
		{
			_msgManager.removedMessageBox(this.gameObject);
		}
	}

	public void setManager(MessageManager manager)
	{
		_msgManager = manager;
	}

	public void setMessage(int type, bool isMyMessage)
	{
		_myBG.SetActive(isMyMessage);
		_enemyBG.SetActive(!isMyMessage);
		_imgIcon.sprite = _sprIconList[type];
	}
}
