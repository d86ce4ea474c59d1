/*
 * A shop button whose price, currency and reward are set per instance. OnEnable fills in the
 * localized name and the price text. OnClick sends in-app purchases to Adapter and stops there.
 * For gold or diamond prices it checks the balance and opens a purchase ChoicePopup when the
 * balance is short. Otherwise it deducts the price and adds _reward to the field matching
 * _buttonType.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopButton : MonoBehaviour
{
	public enum ButtonType
	{
		DIAMOND,
		GOLD,
		SIZE_UP,
		GUTTER,
		BONUS_POINT_PIN,
		TWIN_BALL,
		GHOST_BALL
	}

	[SerializeField] private bool _isIngameButton;
	[SerializeField] private Text _txtName;
	/// <summary>
	/// A localization id, looked up with XmlLocalization.GetValue.
	/// </summary>
	[SerializeField] private int _nameId;
	[SerializeField] private Text _txtPrice;
	[SerializeField] private Sprite _spriteDiamond;
	[SerializeField] private Sprite _spriteGold;
	[SerializeField] private Image _payIcon;
	[SerializeField] private ButtonType _buttonType = ButtonType.DIAMOND;
	[SerializeField] private int _reward = 0;
	[SerializeField] private int _price = 0;
	[SerializeField] private Def.PAY_TYPE _payType = Def.PAY_TYPE.GOLD;
	[SerializeField] private AudioClip _soundButton = null;

	void OnEnable()
	{
		if (_txtName != null) {
			_txtName.text = XmlLocalization.GetValue(_nameId);
		}
		setPrice();
	}

	public void OnClick()
	{
		SoundManager.PlaySound(_soundButton, 1);

		// Every pay type other than INAPP and DIAMOND is handled as gold.
		if (_payType != Def.PAY_TYPE.INAPP) {
			if (_payType == Def.PAY_TYPE.DIAMOND) {
				if (_price > PlayerInfo.Instance.Diamond) {
					if (_isIngameButton) {
						// The popup type depends on whether the button is in game or in the menu
						// shop.
						UIManager.Instance.showPopup("ChoicePopup", (int)ChoicePopup.CHOICE_POPUP_TYPE.PURCHASE_DIAMOND_INGAME, false);
					} else {
						UIManager.Instance.showPopup("ChoicePopup", (int)ChoicePopup.CHOICE_POPUP_TYPE.PURCHASE_DIAMOND, false);
					}
					return;
				} else {
					PlayerInfo.Instance.Diamond -= _price;
				}
			} else { // GOLD
				if (_price > PlayerInfo.Instance.Gold) {
					if (_isIngameButton) {
						UIManager.Instance.showPopup("ChoicePopup", (int)ChoicePopup.CHOICE_POPUP_TYPE.PURCHASE_GOLD_INGAME, false);
					} else {
						UIManager.Instance.showPopup("ChoicePopup", (int)ChoicePopup.CHOICE_POPUP_TYPE.PURCHASE_GOLD, false);
					}
					return;
				} else {
					PlayerInfo.Instance.Gold -= _price;
				}
			}
		} else {
			// For in-app purchases, _price carries the product value sent to Adapter. No reward is
			// added here.
			Adapter.Instance.send(MESSAGE.INAPP_PURCHASE, _price);
			return;
		}

		// Types with no case here, such as DIAMOND, add nothing.
		switch (_buttonType) {
			case ButtonType.GOLD:
				PlayerInfo.Instance.Gold += _reward;
				break;
			case ButtonType.SIZE_UP:
				PlayerInfo.Instance.Item_SizeUp += _reward;
				break;
			case ButtonType.GUTTER:
				PlayerInfo.Instance.Item_NoGutter += _reward;
				break;
			case ButtonType.BONUS_POINT_PIN:
				PlayerInfo.Instance.Item_BonusPin += _reward;
				break;
			case ButtonType.TWIN_BALL:
				PlayerInfo.Instance.Item_TwinBall += _reward;
				break;
			case ButtonType.GHOST_BALL:
				PlayerInfo.Instance.Item_GhostBall += _reward;
				break;
		}
	}

	void setPrice()
	{
		if (_payType == Def.PAY_TYPE.INAPP) {
			_payIcon.enabled = false;
			// The store's price string is shown. When it is null or empty, the button shows "BUY".
			string price = GameManager.Instance.getInappPrice(_price);
			if(string.IsNullOrEmpty(price)) {
				price = "BUY";
			}
			_txtPrice.text = price;
		} else {
			_payIcon.enabled = true;
			// Any non-GOLD currency uses the diamond icon.
			if (_payType == Def.PAY_TYPE.GOLD) {
				_payIcon.sprite = _spriteGold;
			} else {
				_payIcon.sprite = _spriteDiamond;
			}
			_txtPrice.text = Utils.getCommaNum(_price);
		}

	}

	void Update()
	{
	}

	void setTizenInappCooldownTime()
	{
		if(_payType != Def.PAY_TYPE.INAPP) {
			return;
		}

		System.DateTime cooldownTime = PlayerInfo.Instance.getInappCooldown(_price);
		string defTxt = "BUY";
		// "BUY" is shown once the cooldown has passed. Before that, the remaining time is shown as
		// hours:minutes:seconds.
		if (System.DateTime.Compare(System.DateTime.Now, cooldownTime) >= 0) {
			_txtPrice.text = defTxt;
		} else {
			System.TimeSpan ts = cooldownTime.Subtract(System.DateTime.Now);
			_txtPrice.text = string.Format("{0:00}:{1:00}:{2:00}", ts.Hours, ts.Minutes, ts.Seconds);
		}
	}
}
