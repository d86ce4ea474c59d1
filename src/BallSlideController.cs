/*
 * Scrolls the ball list on enable so the equipped ball sits near the top of the viewport, clamped
 * to the scrollable range.
 */
using UnityEngine;

public class BallSlideController : MonoBehaviour {

	[SerializeField]
	RectTransform _viewPort;

	[SerializeField]
	float _height;

	void OnEnable()
	{
		// Scrolling is offset by two rows. With equipBall 5 and _height 100, anchor_y is 300, then
		// clamped between 0 and the content height minus the viewport height.
		float anchor_y = ( PlayerInfo.Instance.equipBall -2 ) * _height;

		//제일 위쪽으로 넘겼을때
		if( anchor_y < 0 )
		{
			anchor_y = 0;
		}
		//제일 아래쪽으로 넘겼을때
		float maxYpos = GetComponent<RectTransform>().sizeDelta.y - _viewPort.sizeDelta.y;
		if( anchor_y > maxYpos )
		{
			anchor_y = maxYpos;
		}

		GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, anchor_y);
	}
	
}
