/*
 * Shows each sprite in _imageList once, one every _deltaTime seconds, and stops on the last.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageAnimation : MonoBehaviour {
	
	[SerializeField]
	Image _targetImage;
	[SerializeField]
	Sprite[] _imageList;

	int _cnt=0;
	float _time=0;
	[SerializeField]
	float _deltaTime =1.0f;
	
	private void Update()
	{
		if(_cnt >= _imageList.Length) return;
		
		_time += Time.deltaTime;
		if(_time >= _deltaTime)
		{
			_targetImage.sprite = _imageList[_cnt];
			// Subtracting instead of zeroing keeps leftover time. With _deltaTime 1 and a
			// 1.2-second frame, 0.2 carries into the next sprite.
			_time -= _deltaTime;
			_cnt++;
		}
	}
}
