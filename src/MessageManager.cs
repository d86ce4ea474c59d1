/*
 * A pooled stack of message bubbles inside a scrolling content rect. A local message is shown and
 * also sent to the opponent. Incoming messages are taken from GameManager's queue at one per
 * frame. Expired bubbles are deactivated and reused, each new bubble is placed one MESSAGE_HEIGHT
 * below the previous one, and the content scrolls up at 320 units a second until the newest bubble
 * is in view.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MessageManager : MonoBehaviour
{
	[SerializeField] RectTransform _content;
	[SerializeField] GameObject _messageBox;
	/// <summary>
	/// Only ever increases here, so both bubble positions and the scroll target keep moving down as
	/// messages arrive.
	/// </summary>
	private int _createdMessage = 0;

	private List<GameObject> _enabledMessageBox = new List<GameObject>();
	private List<GameObject> _disabledMessageBox = new List<GameObject>();

	private const float MESSAGE_HEIGHT = 107f;

	public void createMessageBox(int type)
	{
		createMessageBox(type, true);
		// The payload is two bytes: the message kind, then the icon type.
		byte[] sendData = {Convert.ToByte(MESSAGE.SOCIAL_MESSAGE), Convert.ToByte(type)};
		Adapter.Instance.send(MESSAGE.DATA, sendData);
	}

	public void createMessageBox(int type, bool isMyMessage)
	{
		GameObject go = null;
		if(_disabledMessageBox.Count == 0)
		{
			// 생성
			go = Instantiate(_messageBox);
			go.GetComponent<MessageBox>().setManager(this);
			go.GetComponent<MessageBox>().setMessage(type, isMyMessage);
			go.transform.SetParent(_content.transform);
			go.transform.localScale = Vector3.one;
			_enabledMessageBox.Add(go);
		}
		else
		{
			// 비활성화 된 오브젝트 재활용
			go = _disabledMessageBox[0];
			// A reused bubble keeps the parent and scale it was given when it was created, so only
			// its message and position are set.
			go.SetActive(true);
			go.GetComponent<MessageBox>().setMessage(type, isMyMessage);
			_disabledMessageBox.Remove(go);
			_enabledMessageBox.Add(go);
		}

		// 새로 생성된 메시지 밑으로 이동한다.
		go.GetComponent<RectTransform>().localPosition = new Vector3(0.0f, _createdMessage * -MESSAGE_HEIGHT, 0.0f);
		
		++_createdMessage;
	}

	public void removedMessageBox(GameObject target)
	{
		// 비활성화
		target.SetActive(false);

		_enabledMessageBox.Remove(target);
		_disabledMessageBox.Add(target);
	}

	public void Update()
	{
		if(GameManager.Instance._multiMessage.Count > 0)
		{
			// Takes at most one queued incoming message per frame.
			createMessageBox(GameManager.Instance._multiMessage.Dequeue(), false);
		}

		if(_enabledMessageBox.Count > 0)
		{
			// 메시지 높이만큼 밀어준다.
			float contentY = _content.anchoredPosition.y;
			// The scroll target is count × 107. After 3 messages it is 321, and the content rises
			// 320 units a second, clamped at that target.
			if(contentY < (_createdMessage * MESSAGE_HEIGHT))
			{
				contentY += 320f * Time.deltaTime;
				if(contentY >= (_createdMessage * MESSAGE_HEIGHT))
				{
					contentY = _createdMessage * MESSAGE_HEIGHT;
				}
				_content.anchoredPosition = new Vector2(0.0f, contentY);
			}
		}
	}
}
