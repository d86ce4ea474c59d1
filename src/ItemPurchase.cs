/*
 * A purchase popup for one item type. setPurchaseType fills in the icon and the price. OnClick
 * either opens the diamond-purchase choice popup when the player has too few diamonds, or takes
 * the price and switches the effect on directly through Game. A purchase does not add to the
 * item's stock; after buying, the popup closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemPurchase : MonoBehaviour 
{
	[SerializeField] Image _purchaseIcon;
	[SerializeField] Text _priceText;

	[SerializeField] Sprite _bonusPin;
	[SerializeField] Sprite _ghostBall;
	[SerializeField] Sprite _noGutter;
	[SerializeField] Sprite _twinBall;
	[SerializeField] Sprite _sizeUp;

	[SerializeField] AudioClip _soundButton;

	int _price;
	/// <summary>
	/// Any type that is not listed in setPurchaseType falls back to the bonus pin icon.
	/// </summary>
	Def.ITEM_TYPE _purchaseItemType = Def.ITEM_TYPE.BONUS_PIN;
	
	public void setPurchaseType(Def.ITEM_TYPE itemtype, int price)
	{
		_purchaseItemType = itemtype;
		
		switch(_purchaseItemType)
		{
			case Def.ITEM_TYPE.GHOST_BALL:
				_purchaseIcon.sprite = _ghostBall;
				break;
			case Def.ITEM_TYPE.NO_GUTTER:
				_purchaseIcon.sprite = _noGutter;
				break;
			case Def.ITEM_TYPE.TWIN_BALL:
				_purchaseIcon.sprite = _twinBall;
				break;
			case Def.ITEM_TYPE.SIZE_UP:
				_purchaseIcon.sprite = _sizeUp;
				break;
			default:
				_purchaseIcon.sprite = _bonusPin;
				break;
		}
		// Resizes the icon to the size of the sprite chosen above.
		_purchaseIcon.SetNativeSize();

		_price = price;
		_priceText.text = _price.ToString();
	}

	public void close()
	{
		SoundManager.PlaySound(_soundButton);
		this.gameObject.SetActive(false);
	}

	public void OnClick()
	{
		SoundManager.PlaySound(_soundButton);
		// The comparison is strict, so an exact match is enough: a price of 5 with 5 diamonds buys
		// the item and leaves 0.
		if(_price > PlayerInfo.Instance.Diamond)
		{
			UIManager.Instance.showPopup("ChoicePopup", (int)ChoicePopup.CHOICE_POPUP_TYPE.PURCHASE_DIAMOND_INGAME);
		}
		else
		{
			PlayerInfo.Instance.Diamond -= _price;
			switch(_purchaseItemType)
			{
				case Def.ITEM_TYPE.SIZE_UP:
					Game.Instance.item_SizeUp(true);
					Game.Instance.disableItemButton(_purchaseItemType);
					break;
				case Def.ITEM_TYPE.NO_GUTTER:
					Game.Instance.item_gutterBlocker(true);
					Game.Instance.disableItemButton(_purchaseItemType);
					break;
				case Def.ITEM_TYPE.BONUS_PIN:
					Game.Instance.item_randomBonusPin(true);
					// The bonus pin button is locked only once no more pins can be placed, so more
					// can be bought until then.
					if(!Game.Instance.isBonusScorePinAble())
					{
						Game.Instance.disableItemButton(_purchaseItemType);
					}
					break;
				case Def.ITEM_TYPE.TWIN_BALL:
					Game.Instance.item_twinBall(true);
					Game.Instance.disableItemButton(_purchaseItemType);
					break;
				case Def.ITEM_TYPE.GHOST_BALL:
					Game.Instance.item_ghostBall(true);
					Game.Instance.disableItemButton(_purchaseItemType);
					break;
			}

			// close plays the button sound again after the purchase.
			close();
		}
	}
}
