/*
 * A button for one in-game power-up. It shows how many of its item type the player holds. Pressing
 * it uses one and switches the effect on in Game, or opens the purchase popup when none are left.
 * While enabled it listens for diamond changes through PlayerInfo and redraws itself. In
 * multiplayer, each use is sent to the opponent through Adapter as a two-byte message. After a use
 * the button stays locked until reset is called.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ItemBox : MonoBehaviour 
{
	[SerializeField] Image _imgIcon;
	[SerializeField] Sprite _sprIconOn;
	[SerializeField] Sprite _sprIconOff;
	[SerializeField] Button _button;
	
	[SerializeField] Text _count;

	[SerializeField] Image _priceIcon;
	[SerializeField] Sprite _spriteDiamond;

	[SerializeField] Image _priceBtn;
	[SerializeField] int _price;
	[SerializeField] Sprite _spriteBtnUse;
	[SerializeField] Sprite _spriteBtnDiamond;

	[SerializeField] ItemBoxManager _manager;

	[SerializeField] Image _imgHint;
	[SerializeField] Sprite _sprHintOn;
	[SerializeField] Sprite _sprHintOff;

	[SerializeField] ItemDescription _itemDescription;
	[SerializeField] int _descriptionId;

	[SerializeField] ItemPurchase _itemPurchase;

	[SerializeField] AudioClip _soundButton;
	[SerializeField] AudioClip _soundUseItem;

	/// <summary>
	/// Chooses which PlayerInfo counter and which Game effect this box uses. A value outside the
	/// five handled cases leaves the count at 0, so the box shows its price.
	/// </summary>
	public Def.ITEM_TYPE _itemType;

	void OnEnable()
	{
		// Paired with the removal in OnDisable so that a hidden box stops redrawing on diamond
		// changes. The refresh then picks up any stock change made while the box was disabled.
		PlayerInfo.Instance.diamondDelegate += changedDiamond;
		refreshButton();
	}

	public void OnDisable()
	{
		PlayerInfo.Instance.diamondDelegate -= changedDiamond;
		// Hides the shared purchase popup so it does not stay open after its item box goes away.
		_itemPurchase.gameObject.SetActive(false);
	}

	private void refreshButton()
	{
		int stackedCount = 0;
		switch (_itemType)
		{
			case Def.ITEM_TYPE.SIZE_UP:
				stackedCount = PlayerInfo.Instance.Item_SizeUp;
				break;
			case Def.ITEM_TYPE.NO_GUTTER:
				stackedCount = PlayerInfo.Instance.Item_NoGutter;
				break;
			case Def.ITEM_TYPE.BONUS_PIN:
				// The bonus pin box hides itself during a bonus stage and shows itself otherwise.
				// Its count is read either way.
				if(GameManager.Instance.isBonusStage)
				{
					this.gameObject.SetActive(false);
				}
				else
				{
					this.gameObject.SetActive(true);
				}
				stackedCount = PlayerInfo.Instance.Item_BonusPin;
				break;
			case Def.ITEM_TYPE.TWIN_BALL:
				stackedCount = PlayerInfo.Instance.Item_TwinBall;
				break;
			case Def.ITEM_TYPE.GHOST_BALL:
				stackedCount = PlayerInfo.Instance.Item_GhostBall;
				break;
		}
		setCount(stackedCount);
	}

	public void useItem()
	{
		SoundManager.PlaySound(_soundButton);
		// Stays 0 when the purchase popup opens, so setCount switches the label to the price.
		int stackedCount = 0;
		switch (_itemType)
		{
			case Def.ITEM_TYPE.SIZE_UP:
				if(PlayerInfo.Instance.Item_SizeUp > 0)
				{
					SoundManager.PlaySound(_soundUseItem);
					Game.Instance.item_SizeUp(true);
					// The pre-decrement writes the reduced stock back to PlayerInfo and returns
					// it, so a stock of 3 is shown as 2.
					stackedCount = --PlayerInfo.Instance.Item_SizeUp;
					// Locks the button after one use. Only reset makes it interactive again,
					// whatever stock is left.
					_button.interactable = false;
					if(GameManager.Instance.gameMode == GameManager.GameModeType.MULTI)
					{
						// The payload is two bytes: the message kind, then the item type.
						byte[] useItemData = {Convert.ToByte(MESSAGE.USE_ITEM), Convert.ToByte(_itemType)};
						Adapter.Instance.send(MESSAGE.DATA, useItemData);
					}
				}
				else
				{
					showPurchasePopup();
				}

				break;
			case Def.ITEM_TYPE.NO_GUTTER:
				if(PlayerInfo.Instance.Item_NoGutter > 0)
				{
					SoundManager.PlaySound(_soundUseItem);
					Game.Instance.item_gutterBlocker(true);
					stackedCount = --PlayerInfo.Instance.Item_NoGutter;
					_button.interactable = false;
					if(GameManager.Instance.gameMode == GameManager.GameModeType.MULTI)
					{
						byte[] useItemData = {Convert.ToByte(MESSAGE.USE_ITEM), Convert.ToByte(_itemType)};
						Adapter.Instance.send(MESSAGE.DATA, useItemData);
					}
				}
				else
				{
					showPurchasePopup();
				}
				break;
			case Def.ITEM_TYPE.BONUS_PIN:
				if(PlayerInfo.Instance.Item_BonusPin > 0)
				{
					// A bonus pin is used only when Game can place one. Otherwise nothing is used
					// up, and the current stock is kept so the label does not switch to the price.
					if(Game.Instance.isBonusScorePinAble())
					{
						SoundManager.PlaySound(_soundUseItem);
						Game.Instance.item_randomBonusPin(true);
						stackedCount = --PlayerInfo.Instance.Item_BonusPin;
						_button.interactable = false;
						if(GameManager.Instance.gameMode == GameManager.GameModeType.MULTI)
						{
							byte[] useItemData = {Convert.ToByte(MESSAGE.USE_ITEM), Convert.ToByte(_itemType)};
							Adapter.Instance.send(MESSAGE.DATA, useItemData);
						}
					}
					else
					{
						stackedCount = PlayerInfo.Instance.Item_BonusPin;
					}
				}
				else
				{
					showPurchasePopup();
				}
				break;
			case Def.ITEM_TYPE.TWIN_BALL:
				if(PlayerInfo.Instance.Item_TwinBall > 0)
				{
					SoundManager.PlaySound(_soundUseItem);
					Game.Instance.item_twinBall(true);
					stackedCount = --PlayerInfo.Instance.Item_TwinBall;
					_button.interactable = false;
					if(GameManager.Instance.gameMode == GameManager.GameModeType.MULTI)
					{
						byte[] useItemData = {Convert.ToByte(MESSAGE.USE_ITEM), Convert.ToByte(_itemType)};
						Adapter.Instance.send(MESSAGE.DATA, useItemData);
					}
				}
				else
				{
					showPurchasePopup();
				}
				break;
			case Def.ITEM_TYPE.GHOST_BALL:
				if(PlayerInfo.Instance.Item_GhostBall > 0)
				{
					SoundManager.PlaySound(_soundUseItem);
					Game.Instance.item_ghostBall(true);
					stackedCount = --PlayerInfo.Instance.Item_GhostBall;
					_button.interactable = false;
					if(GameManager.Instance.gameMode == GameManager.GameModeType.MULTI)
					{
						byte[] useItemData = {Convert.ToByte(MESSAGE.USE_ITEM), Convert.ToByte(_itemType)};
						Adapter.Instance.send(MESSAGE.DATA, useItemData);
					}
				}
				else
				{
					showPurchasePopup();
				}
				break;
		}
		setCount(stackedCount);
	}

	private void showPurchasePopup()
	{
		_itemPurchase.gameObject.SetActive(true);
		_itemPurchase.setPurchaseType(_itemType, _price);
	}

	/// <summary>
	/// A count above 0 shows the number with the use button sprite. A count of 0 or below shows the
	/// diamond price and the diamond button sprite.
	/// </summary>
	private void setCount(int count)
	{
		if(count > 0)
		{
			_count.text = count.ToString();
			_priceIcon.enabled = false;
			_priceBtn.sprite = _spriteBtnUse;
		}
		else
		{
			// The label briefly holds "100" so preferredWidth measures a three-character price.
			// The icon is then placed half that width plus half its own width left of centre. For
			// example, a label 40 wide and an icon 30 wide give x = -20 - 15 = -35.
			_count.text = 100.ToString();
			_priceIcon.enabled = true;
			Vector2 pos = _priceIcon.rectTransform.anchoredPosition;
			pos.x = -(_count.preferredWidth * 0.5f) - (_priceIcon.rectTransform.rect.width * 0.5f);
			_priceIcon.rectTransform.anchoredPosition = pos;
			_count.text = string.Format("{0}", _price);
			_priceBtn.sprite = _spriteBtnDiamond;
			_priceIcon.sprite = _spriteDiamond;
		}

		// Only multiplayer greys out the button when nothing is stocked and diamonds are short;
		// a button greyed that way is re-enabled here, one locked by use stays so until reset.
		if(GameManager.Instance.gameMode == GameManager.GameModeType.MULTI)
		{
			// For example, with no stock, a price of 5 and 3 diamonds, the button is disabled and
			// the icon shows the off sprite.
			if(count <= 0 && _price > PlayerInfo.Instance.Diamond)
			{
				_button.interactable = false;
				_imgIcon.sprite = _sprIconOff;
			}
			else
			{
				if(_imgIcon.sprite == _sprIconOff)
					_button.interactable = true;
				_imgIcon.sprite = _sprIconOn;
			}
		}
	}

	/// <summary>
	/// Re-enables the button no matter what stock is left. ItemBoxManager.reset calls this on every
	/// box.
	/// </summary>
	public void reset()
	{
		_button.interactable = true;
	}

	public void setHintButton(bool isEnable)
	{
		_imgHint.sprite = isEnable? _sprHintOn : _sprHintOff;
	}

	/// <summary>
	/// Turns the hint icon on and opens the description popup. setHintButton is passed as the
	/// callback, so the popup turns the hint off when it closes or when another box takes it over.
	/// </summary>
	public void showDiscription()
	{
		SoundManager.PlaySound(_soundButton);
		setHintButton(true);
		_itemDescription.gameObject.SetActive(true);
		_itemDescription.setItemDescription(_descriptionId, setHintButton);
	}

	/// <summary>
	/// Locks the button without changing stock. setCount's multiplayer branch re-enables only a
	/// button whose icon shows the off sprite, so a button locked here waits for reset.
	/// </summary>
	public void disableItemButton()
	{
		_button.interactable = false;
	}

	/// <summary>
	/// The diamond amount is ignored, because refreshButton reads all state from PlayerInfo again.
	/// </summary>
	public void changedDiamond(int diamond)
	{
		refreshButton();
	}
}
