/*
 * Adds one diamond to the player's total whenever this popup is disabled.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class VideoRewardPopup : UIScreen
{
	public VideoRewardPopup()
	{
	}

	private void OnDisable()
	{
		PlayerInfo.Instance.Diamond++;
	}

	private void Update()
	{
	}
}
