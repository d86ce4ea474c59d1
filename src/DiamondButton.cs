/*
 * Shows the player's diamonds with comma grouping, kept updated through the diamond delegate while
 * enabled. A tap opens the in-game diamond popup or the outer shop.
 */
using UnityEngine;
using UnityEngine.UI;

public class DiamondButton : MonoBehaviour {

	[SerializeField]
	bool _isIngameButton;
	
	[SerializeField]
	Text _diamondText;
	
	[SerializeField]
	AudioClip _soundButton;

	void OnEnable()
	{
		PlayerInfo.Instance.diamondDelegate += setDiamond;
		// Called once directly, so the text is current even before any change event.
		setDiamond( PlayerInfo.Instance.Diamond );
	}
	
	void OnDisable()
	{
		PlayerInfo.Instance.diamondDelegate -= setDiamond;
	}
	
	void setDiamond(int diamond)
	{
		_diamondText.text = Utils.getCommaNum(diamond);
	}

	public void showDiamondShop()
	{
		SoundManager.PlaySound(_soundButton, 1f);
		if( _isIngameButton )
		{
			UIManager.Instance.showPopup("DiamondPopup", 0, true);
		}
		else
		{
			UIManager.Instance.showPopup("ShopPopup", 0, true);
		}
	}
}
