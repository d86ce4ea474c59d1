/*
 * Holds the item boxes and the shared description and purchase popups. It closes both popups when
 * enabled, resets every box, and finds the box to lock for a given item type.
 */
using UnityEngine;

public class ItemBoxManager : MonoBehaviour 
{
	/// <summary>
	/// Array order must match the indexes used in disableItemButton: SIZE_UP, NO_GUTTER, BONUS_PIN,
	/// TWIN_BALL, GHOST_BALL.
	/// </summary>
	[SerializeField] ItemBox[] _itemBoxList;

	[SerializeField] ItemDescription _descriptionPopup;
	private bool _isDescription;
	public bool isDescription 
	{ 
		get { return _isDescription; }
		set	{ _isDescription = value; }
	}

	[SerializeField] ItemPurchase _purchasePopup;

	void OnEnable()
	{
		_descriptionPopup.close();
		// ItemPurchase.close also plays its button sound, so enabling this manager plays it once.
		_purchasePopup.close();
	}

	public void setDescription()
	{
		// Flips the flag each call, so two calls in a row restore it.
		_isDescription = !isDescription;
	}

	public void reset()
	{
		for(int i = 0; i < _itemBoxList.Length; ++i)
		{
			_itemBoxList[i].reset();
		}
	}

	public void disableItemButton(Def.ITEM_TYPE type)
	{
		switch(type)
		{
			case Def.ITEM_TYPE.SIZE_UP:
				_itemBoxList[0].disableItemButton();
				break;
			case Def.ITEM_TYPE.NO_GUTTER:
				_itemBoxList[1].disableItemButton();
				break;
			case Def.ITEM_TYPE.BONUS_PIN:
				_itemBoxList[2].disableItemButton();
				break;
			case Def.ITEM_TYPE.TWIN_BALL:
				_itemBoxList[3].disableItemButton();
				break;
			case Def.ITEM_TYPE.GHOST_BALL:
				_itemBoxList[4].disableItemButton();
				break;
		}
	}
}
