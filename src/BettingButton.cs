/*
 * Sets up a betting option from its price and the player's gold, then on tap starts multiplayer
 * matching, signing in first if needed. It is reached either directly or through a BettingPopup.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class BettingButton : MonoBehaviour {
	
	[SerializeField]
	Image _image;
	
	[SerializeField]
	Sprite _spriteLock;
	[SerializeField]
	Sprite _spriteOpen;
	
	[SerializeField]
	int _bettingPrice;
	
	[SerializeField]
	Text _bettingText;
	
	[SerializeField]
	AudioClip _soundButton;
	
	public BettingPopup _bettingPopup = null;

	void OnEnable()
	{
		// Both branches enable the button and show the price. Only the sprite differs, so a locked
		// option is still tappable and onClick handles the short-gold case.
		if( PlayerInfo.Instance.Gold < _bettingPrice )
		{
			GetComponent<Button>().enabled = true;
			_image.sprite = _spriteLock;
			_bettingText.enabled = true;
			_bettingText.text = Utils.getLongNumberUnit ( _bettingPrice );
		}
		else
		{
			GetComponent<Button>().enabled = true;
			_image.sprite = _spriteOpen;
			_bettingText.enabled = true;
			_bettingText.text = Utils.getLongNumberUnit ( _bettingPrice );
		}
	}
	
	public void onClick()
	{
		SoundManager.PlaySound(_soundButton, 1f);
		// The price is recorded even when the tap ends in the gold purchase popup.
		GameManager.Instance.bettingPrice = _bettingPrice;
		if( PlayerInfo.Instance.Gold < _bettingPrice )
		{
			UIManager.Instance.showPopup( "ChoicePopup", (int)ChoicePopup.CHOICE_POPUP_TYPE.PURCHASE_GOLD, false );
		}
		else
		{
			if( _bettingPopup != null )
			{
				// The popup's buttons are disabled before the request is sent.
				_bettingPopup.setEnableButtons(false);
			}

			//시그인 돼있으면 바로 매칭.
			if( GameManager.Instance.isSignin )
			{
				Adapter.Instance.send( MESSAGE.MULTIPLAY, GameManager.Instance.myMultiInfo );
			}
			//시그인
			else
			{
				// Without sign-in, the multiplayer info goes with the sign-in message and its
				// multi subtype.
				Adapter.Instance.send( MESSAGE.SIGNIN, (int)MESSAGE.SIGNIN_MULTI, GameManager.Instance.myMultiInfo );
			}
		}
	}
	
	public void setBettingPopup( BettingPopup popup )
	{
		_bettingPopup = popup;
	}
}
