/*
 * Positions one marker on the score bar and shows either its score label or its star. A star
 * marker switches from the unlit to the lit sprite once the score reaches its target. getRect and
 * setHideText let a caller hide a marker's label or star when it overlaps another rectangle.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreGagePosition : MonoBehaviour
{
	[SerializeField] private Text _scoreLabel;
	[SerializeField] private Image _scoreStarImage;
	[SerializeField] private Sprite _scoreStar0;
	[SerializeField] private Sprite _scoreStar1;
	private int _score;

	public void setScoreTarget(int score, int maxScore, float width)
	{
		_score = score;
		// x is score/maxScore of the panel width, capped at the width. For example, 150/300 of a
		// 400-wide panel gives 200.
		float percentage = (float)score / (float)maxScore;
		float length = percentage * width;
		if (length > width) {
			length = width;
		}
		GetComponent<RectTransform>().anchoredPosition = new Vector2(length, 0);

		if (_scoreStar0 != null) {
			// Each placement resets the star to the unlit sprite.
			_scoreStarImage.sprite = _scoreStar0;
		}

		if (_scoreLabel != null) {
			_scoreLabel.text = score.ToString();
		}
	}

	public void refreshScore(int score)
	{
		// Markers without a star sprite never change sprite.
		if (_scoreStar0 == null) {
			return;
		}
		
		if (_score > score) {
			return;
		}

		// A marker switches to lit once the score reaches its target. refreshScore never turns it
		// back; only setScoreTarget does.
		if (_scoreStar1 != null && _scoreStarImage.sprite != _scoreStar1) {
			_scoreStarImage.sprite = _scoreStar1;
		}
	}

	public void setHideText(Rect targetRect)
	{
		if (_scoreLabel == null) {
			_scoreStarImage.enabled = !getRect().Overlaps(targetRect);
		} else {
			_scoreLabel.enabled = !getRect().Overlaps(targetRect);
		}
	}

	public Rect getRect()
	{
		Rect rect;
		if (_scoreLabel == null) {
			rect = _scoreStarImage.rectTransform.rect;
		} else {
			rect = _scoreLabel.rectTransform.rect;
		}
		// Adding the local position shifts the rect into the parent's space, so it can be compared
		// with another marker's rect.
		rect.x += transform.localPosition.x;
		rect.y += transform.localPosition.y;
		return rect;
	}
}
