/*
 * Shows the player's gold in short unit form and keeps it updated through the gold delegate while
 * enabled. A tap opens the in-game gold popup or the outer shop.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChipButton : MonoBehaviour {

	[SerializeField]
	bool _isIngameButton;
	
	[SerializeField]
	Text _chip;
	
	[SerializeField]
	AudioClip _soundButton;
	
	void OnEnable()
	{
		PlayerInfo.Instance.goldDelegate += refreshChip;
		// Calling the handler once right after subscribing makes the text current immediately.
		refreshChip( PlayerInfo.Instance.Gold );
	}
	
	void OnDisable()
	{
		PlayerInfo.Instance.goldDelegate -= refreshChip;
	}

	public void refreshChip(long chip)
	{
		_chip.text = Utils.getLongNumberUnit ( chip );
	}

	public void showChipShop()
	{
		SoundManager.PlaySound(_soundButton, 1f);
		if( _isIngameButton )
		{
			UIManager.Instance.showPopup("GoldPopup", 0, true);
		}
		else
		{
			// Unlike DiamondButton, this opens ShopPopup with 1 rather than 0.
			UIManager.Instance.showPopup("ShopPopup", 1, true);
		}
	}
}
