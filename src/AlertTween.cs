/*
 * Plays an alert sound and fades the image in on each enable, then keeps pulsing its alpha between
 * 0 and 0.7. Update picks between stepping the tween and completing a half-cycle. Completion snaps
 * the percent to an end value and flips the direction, so fade-in and fade-out alternate, each
 * taking about DURATION seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlertTween : MonoBehaviour {
	
	[SerializeField]
	AudioClip _soundAlert;
	
	Color _color;
	
	Image _image;
	float _time;
	
	const float DURATION = 1f;
	
	bool _isReverse;
	float _percent;
	
	void Start()
	{

	}
	
	/// <summary>
	/// Each enable restarts the timer and shows the image fully transparent. _isReverse and
	/// _percent are left as they were.
	/// </summary>
	void OnEnable()
	{
		SoundManager.PlaySound(_soundAlert, 1f);
		_image = GetComponent<Image>();
		_color = _image.color;
		_time = 0;
		_color.a = 0;
		_image.color = _color;
	}
	
	void Update()
	{
		if( _isReverse )
		{
			if( _percent < 1f )
			{
				// tweenUpdate applies the current percent before advancing it, so the alpha drawn
				// in a frame is the one computed on the previous frame.
				tweenUpdate();
			}
			else
			{
				tweenComplete();
			}
		}
		else
		{
			if( _percent > 0 )
			{
				tweenUpdate();
			}
			else
			{
				tweenComplete();
			}
		}
	}
	
	private void tweenUpdate()
	{
		//twin update
		tweenApply();
		tweenPercentUpdate();
	}
	
	private void tweenApply()
	{
		// Percent 0..1 maps to alpha 0..0.7, so percent 0.5 gives 0.35.
		_color.a = Mathf.Lerp(0f, 0.7f, _percent );
		_image.color = _color;
	}
	
	private void tweenPercentUpdate()
	{
		_time += Time.deltaTime;
		if( _isReverse )
		{
			_percent = _time / (DURATION);
		}
		else
		{
			_percent = 1 - (_time / (DURATION));
		}
	}
	
	/// <summary>
	/// A percent that overshot, such as 1.02 or -0.01, is snapped to 1 or 0 before the final apply
	/// and the direction flip.
	/// </summary>
	private void tweenComplete()
	{
		//set max or min value
		if( _percent >= 0.5f )
		{
			_percent = 1;
		}
		else
		{
			_percent = 0;
		}

		tweenApply();
		tweenLoop();
	}
	
	private void tweenLoop()
	{
		_isReverse = !_isReverse;
		_time = 0;
	}
}
