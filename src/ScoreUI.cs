/*
 * Routes scoring and display updates to optional UI parts, each skipped when its reference is
 * unassigned. These parts are the two score boards, the star gauge, the perfect gauge and the pin
 * visualizer. reset loads the two flag sprites and reinitializes every assigned part. Score
 * updates are split by player, and only player 1's total moves the star gauge.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ScoreUI : MonoBehaviour
{
	[SerializeField] private ScoreBoardManager _myScoreManager = null;
	[SerializeField] private ScoreBoardManager _enemyScoreManager = null;
	[SerializeField] private ScoreGage _scoreGage = null;
	[SerializeField] private PerfectGageManager _perfectGage = null;
	[SerializeField] private PinVisualizer _pinvisualizer = null;

	// flag
	[SerializeField] private Image _myFlag = null;
	[SerializeField] private Image _enemyFlag = null;

	public void reset()
	{
		if (_myFlag != null) {
			// The flag sprite is loaded from Resources at "Flag/" plus the nationality value.
			_myFlag.sprite = Resources.Load<Sprite>(string.Format("Flag/{0}", GameManager.Instance.myNational));
		}
		if (_enemyFlag != null) {
			// Offline games show the player's own flag on both sides.
			if (GameManager.Instance.gameMode == GameManager.GameModeType.OFFLINE) {
				_enemyFlag.sprite = Resources.Load<Sprite>(string.Format("Flag/{0}", GameManager.Instance.myNational));
			} else {
				_enemyFlag.sprite = Resources.Load<Sprite>(string.Format("Flag/{0}", GameManager.Instance.enemyNational));
			}
		}

		if (_myScoreManager != null) {
			_myScoreManager.reset();
		}
		if (_enemyScoreManager != null) {
			_enemyScoreManager.reset();
		}
		if (_scoreGage != null) {
			_scoreGage.init();
		}
		if (_perfectGage != null) {
			_perfectGage.init();
		}
	}

	public void setScore(int player, List<Score> score)
	{
		setNormalScore(player, score);
	}

	private void setNormalScore(int player, List<Score> score)
	{
		// Any player value other than Def.PLAYER_1 updates the enemy board.
		if (player == Def.PLAYER_1) {
			if (_myScoreManager != null) {
				// The board combines the frame scores with the bonus score and returns the total
				// that the gauge displays.
				int totalScore = _myScoreManager.setScore(score, Game.Instance.myBonusScore);

				// 점수 게이지
				if (_scoreGage != null) {
					_scoreGage.setCurrentScore(totalScore);
				}
			}
		} else {
			if (_enemyScoreManager != null) {
				_enemyScoreManager.setScore(score, Game.Instance.enemyBonusScore);
			}
		}
	}

	public void addFrameBox()
	{
		if (_myScoreManager != null) {
			_myScoreManager.addFrameBox();
		}

		if (_enemyScoreManager != null) {
			_enemyScoreManager.addFrameBox();
		}
	}

	public void setVisibleFrame(int frame)
	{
		if (_myScoreManager != null) {
			_myScoreManager.setVisibleFrame(frame);
		}
		if(_enemyScoreManager != null) {
			_enemyScoreManager.setVisibleFrame(frame);
		}
	}

	public void resetPinVisualizer()
	{
		if (_pinvisualizer != null) {
			_pinvisualizer.reset();
		}
	}

	public void setPinvisualizer(int pinBitmask)
	{
		if (_pinvisualizer != null) {
			// The bitmask is passed unchanged, and its meaning is decided by PinVisualizer.
			_pinvisualizer.setPins(pinBitmask);
		}
	}

	public void setPinVisualizerBonusPin(int pinBitmask)
	{
		if (_pinvisualizer != null) {
			_pinvisualizer.setBonusPins(pinBitmask);
		}
	}
}
