/*
 * Draws a row of strike icons, one per frame plus two, and lights them as strikes are counted. A
 * spinning marker sits on the last lit icon. init must run before setPerfectGage, which indexes
 * the icons it creates.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PerfectGageManager : MonoBehaviour
{
	[SerializeField] Image _imgTargetIcon;
	[SerializeField] GameObject _perfectIcon;
	[SerializeField] Transform _iconParents;
	[SerializeField] RectTransform _perfectGageBG;
	[SerializeField] Image _perfectGage;
	[SerializeField] Sprite _sprPerfectOn;

	private List<Image> _iconList = new List<Image>();

	private Vector3 rotate = Vector3.zero;
	private float _time;
	private const float SPIN_TIME = 1.0f;
	private float percent;

	public void init()
	{
		int maxCount = Game.Instance.defaultMaxFrame + 2;
		float parentWidth = GetComponent<RectTransform>().rect.width - 20f;
		// Icons are spaced 23 apart, and the row is capped at the parent's width minus 20. For
		// example, 10 frames give 12 icons and a width of 253. With a parent 220 wide, the width
		// drops to 200 and the spacing to about 18.18.
		float width = (maxCount - 1) * 23f;
		if(width > parentWidth)
		{
			width = parentWidth;
		}
		float diff = width / (maxCount - 1);
		_perfectGageBG.sizeDelta = new Vector2(width, _perfectGageBG.sizeDelta.y);
		Vector2 pos = Vector2.zero;
		for(int i = 0; i < maxCount; ++i)
		{
			// Centres the row, so the first icon sits at -width/2 and the last at +width/2.
			pos.x = i * diff - width * 0.5f;
			GameObject go = Instantiate(_perfectIcon, _iconParents);
			go.GetComponent<RectTransform>().anchoredPosition = pos;
			go.transform.localScale = Vector3.one;
			_iconList.Add(go.GetComponent<Image>());
		}
		setPerfectGage (Game.Instance.getStrikeCount (1));
	}

	public void setPerfectGage(int strikeCount)
	{
		// A count of 0 or less returns without lighting icons or showing the marker.
		if (strikeCount <= 0) {
			return;
		}

		for (int i = 0; i < strikeCount; ++i) {
			if (_iconList[i].sprite != _sprPerfectOn) {
				_iconList[i].sprite = _sprPerfectOn;
			}
		}

		if (_iconList.Count > 0) {
			_imgTargetIcon.enabled = true;
			// Moves the marker onto the last lit icon, which is at index strikeCount - 1.
			_imgTargetIcon.rectTransform.anchoredPosition = _iconList[strikeCount - 1].rectTransform.anchoredPosition;
		}
	}

	void Update()
	{
		// The marker spins only once setPerfectGage has enabled it.
		if(!_imgTargetIcon.enabled)
		{
			return;
		}

		_time += Time.deltaTime;
		percent = _time / SPIN_TIME;
		// Wraps the elapsed fraction into 0 to 1, so the marker makes one full turn every
		// SPIN_TIME seconds even as _time keeps growing.
		while(percent >= 1.0f)
		{
			percent -= 1.0f;
		}
		
		rotate.z = percent * 360.0f;
		_imgTargetIcon.rectTransform.localEulerAngles = rotate;
	}
}
