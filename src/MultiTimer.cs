/*
 * Runs a throw countdown from Def.BALL_THROW_TIME_LIMIT once startCheck is called. It shows the
 * seconds left and turns on the alert UI when BALL_THROW_ALERT_TIME seconds remain. When time runs
 * out, it flags and skips the round. Disabling the object or calling stopCheck cancels the
 * countdown and hides the alert.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MultiTimer : MonoBehaviour
{
	public bool _check;
	[SerializeField] private GameObject _alertUI;
	[SerializeField] private Text _txtTime;

	void OnEnable()
	{
		_txtTime.text = string.Format("{0:0}", Def.BALL_THROW_TIME_LIMIT);
	}

	void OnDisable()
	{
		stopCheck();
	}

	public void startCheck()
	{
		_check = true;
		StartCoroutine(checkTime());
	}

	public void stopCheck()
	{
		StopAllCoroutines();
		_check = false;
		_alertUI.SetActive(false);
	}


	IEnumerator checkTime()
	{
		// Elapsed time only advances while _check is true. Clearing it pauses the countdown, and
		// the loop keeps yielding.
		float time = 0;
		bool timeAlert = false;
		while (true) {
			if (_check == true) {
				time += Time.deltaTime;
				_txtTime.text = string.Format("{0:#0}", (Def.BALL_THROW_TIME_LIMIT - time));

				// For example, with a limit of 10 and an alert time of 3, the alert turns on once
				// 7 seconds have passed, and only once per run.
				if (!timeAlert && time >= Def.BALL_THROW_TIME_LIMIT - Def.BALL_THROW_ALERT_TIME) {
					timeAlert = true;
					_alertUI.SetActive(true);
				}
			}

			// On timeout, the round is skipped exactly once and the coroutine ends.
			if (time >= Def.BALL_THROW_TIME_LIMIT) {
				GameManager.Instance.isSkipRound = true;
				Game.Instance.skipRound();
				break;
			}

			yield return null;
		}

		_check = false;
	}
}
