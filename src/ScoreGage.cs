/*
 * Drives the star score bar. init places three threshold markers along the panel at stageScore1..3
 * as fractions of stageScore3, with the current-score marker at 0. Each setCurrentScore call moves
 * the current marker, lights the markers it has reached, refills the bar and plays a star sound
 * when a threshold is crossed.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreGage : MonoBehaviour
{
	[SerializeField] private ScoreGagePosition _currentScore;
	[SerializeField] private ScoreGagePosition[] _scoreGageTarget = new ScoreGagePosition[3];
	[SerializeField] private RectTransform _panel;
	[SerializeField] private Image _scoreGage;

	[SerializeField] private AudioClip _soundGetStar = null;
	private int _applyScore = 0;

	public void init()
	{
		float width = _panel.rect.width;
		_scoreGageTarget[0].setScoreTarget(GameManager.Instance.stageScore1, GameManager.Instance.stageScore3, width);
		_scoreGageTarget[1].setScoreTarget(GameManager.Instance.stageScore2, GameManager.Instance.stageScore3, width);
		_scoreGageTarget[2].setScoreTarget(GameManager.Instance.stageScore3, GameManager.Instance.stageScore3, width);
		_currentScore.setScoreTarget(0, GameManager.Instance.stageScore3, width);
	}

	public void setCurrentScore(int score)
	{
		// check sound
		bool isSoundEffect = false;
		// A sound plays only when the previous score was below a threshold and the new score is at
		// or above it. For example, going from 80 to 120 with stageScore1 at 100 crosses a
		// threshold. Crossing several thresholds in one call still plays a single sound.
		if (_applyScore < GameManager.Instance.stageScore1 && score >= GameManager.Instance.stageScore1) {
			isSoundEffect = true;
		}
		if (_applyScore < GameManager.Instance.stageScore2 && score >= GameManager.Instance.stageScore2) {
			isSoundEffect = true;
		}
		if (_applyScore < GameManager.Instance.stageScore3 && score >= GameManager.Instance.stageScore3) {
			isSoundEffect = true;
		}
		// The new score must be saved after the checks, because the next call compares against it.
		_applyScore = score;

		if (isSoundEffect) {
			SoundManager.PlaySound(_soundGetStar, 0.3f);
		}

		_currentScore.setScoreTarget(score, GameManager.Instance.stageScore3, _panel.rect.width);
		for (int i = 0; i < _scoreGageTarget.Length; i++) {
			_scoreGageTarget[i].refreshScore(score);
		}
		// The fill is the score over stageScore3. For example, 150 of 300 fills half the bar.
		_scoreGage.fillAmount = (float)score / (float)GameManager.Instance.stageScore3;
	}
}
