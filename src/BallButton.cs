/*
 * Drives one ball entry in a ball shop. It shows either the buy or the owned state, marks the
 * equipped ball, and buys or equips on tap. The entry redraws itself whenever the equipped ball,
 * the enemy ball or the gold amount changes. Handlers are registered in OnEnable and removed in
 * OnDisable, so a disabled entry gets no refresh calls.
 */
using UnityEngine;
using UnityEngine.UI;

public class BallButton : MonoBehaviour {
	
	[SerializeField]
	bool _isIngameButton;
	
	[SerializeField]
	GameObject _equip;
	
	[SerializeField]
	GameObject _btnBuy;
	[SerializeField]
	GameObject _btnOwned;
	
	[SerializeField]
	Text _txtPrice;
	[SerializeField]
	Text _txtOwned;
	
	[SerializeField]
	int _price;
	[SerializeField]
	int _ballIndex;
	
	[SerializeField]
	AudioClip _soundButton;

	void OnEnable()
	{
		// Redrawing first means the entry is correct even if nothing changed while it was
		// disabled.
		refreshButtonStatus();
		PlayerInfo.Instance.ballDelegate += changedBallEquip;
		PlayerInfo.Instance.goldDelegate += changedGold;
		GameManager.Instance.enemyBallChange += changedBallEquip;
	}

	void OnDisable()
	{
		PlayerInfo.Instance.ballDelegate -= changedBallEquip;
		PlayerInfo.Instance.goldDelegate -= changedGold;
		GameManager.Instance.enemyBallChange -= changedBallEquip;
	}

	/// <summary>
	/// Works out ownership, buy button interactability, the equipped marker and the label text, all
	/// from current player and game state.
	/// </summary>
	void refreshButtonStatus()
	{
		//볼 구매 여부 판단
		bool isOwned = PlayerInfo.Instance.isOwnedBall(_ballIndex);
		bool isEquip = false;

		//볼 구매 or 보유 상태 버튼 활성화
		_btnBuy.SetActive( !isOwned );
		_btnOwned.SetActive( isOwned );
		
		//인게임 상점이고, 멀티 게임이면서 보유 칩이 부족하면 구매 못하게
		if( _isIngameButton && GameManager.Instance.gameMode == GameManager.GameModeType.MULTI && !isOwned && _price > PlayerInfo.Instance.Gold )
		{ 
			// Buy is only disabled for an in-game multiplayer shop when the ball is unowned and
			// gold is short. Everywhere else it stays clickable, and purchaseBall sends short gold
			// to a popup instead.
			_btnBuy.GetComponent<Button>().interactable = false;
		}
		else
		{ 
			_btnBuy.GetComponent<Button>().interactable = true;
		}
		
		if( Game.Instance != null )
		{
			// In an offline game on player 2's turn, the enemy ball type decides the marker.
			// Otherwise the player's equipped ball does.
			if( GameManager.Instance.gameMode == GameManager.GameModeType.OFFLINE && Game.Instance.currentPlayer == Def.PLAYER_2 )
			{
				if( GameManager.Instance.enemyBallType == _ballIndex )
				{
					isEquip = true;
				}
			}
			else if( PlayerInfo.Instance.equipBall == _ballIndex )
			{
				isEquip = true;
			}
		}
		else if( PlayerInfo.Instance.equipBall == _ballIndex )
		{
			isEquip = true;
		}

		//버튼 텍스트 제어
		_equip.SetActive( isEquip );

		if( isOwned )
		{
			if( isEquip )
			{
				_txtOwned.text = XmlLocalization.GetValue(29);
			}
			else
			{
				_txtOwned.text = XmlLocalization.GetValue(23);
			}
		}
		else
		{
			// Price text is only written when the ball is not owned. The owned label is only
			// written when it is.
			_txtPrice.text = Utils.getCommaNum(_price);
		}
	}
	
	public void purchaseBall()
	{
		SoundManager.PlaySound(_soundButton, 1f);
		//돈 체크
		if( PlayerInfo.Instance.Gold < _price )
		{
			if( _isIngameButton )
			{
				// The in-game shop and the outer shop open different gold purchase popup types.
				UIManager.Instance.showPopup( "ChoicePopup", (int)ChoicePopup.CHOICE_POPUP_TYPE.PURCHASE_GOLD_INGAME, false );
			}
			else
			{
				UIManager.Instance.showPopup( "ChoicePopup", (int)ChoicePopup.CHOICE_POPUP_TYPE.PURCHASE_GOLD, false );
			}
			return;
		}
		
		// Gold is deducted before ownership is recorded. The entry then redraws directly.
		PlayerInfo.Instance.Gold -= _price;
		PlayerInfo.Instance.setOwnedBall(_ballIndex);

		refreshButtonStatus();
	}
	
	public void equipBall()
	{
		SoundManager.PlaySound(_soundButton, 1f);
		//볼 보유 체크
		if( !PlayerInfo.Instance.isOwnedBall(_ballIndex) )
		{
			return;
		}
		
		// In a game on player 2's turn, the tap equips the enemy ball. In all other cases it sets
		// the player's equipped ball. The mode check used in refreshButtonStatus is not applied
		// here.
		if( Game.Instance != null )
		{
			//인게임에서 적군 장착일때
			if( Game.Instance.currentPlayer == Def.PLAYER_2 )
			{
				GameManager.Instance.enemyBallType = _ballIndex;
			}
			else
			{
				PlayerInfo.Instance.equipBall = _ballIndex;
			}
		}
		else
		{
			PlayerInfo.Instance.equipBall = _ballIndex;
		}
	}
	
	public void changedBallEquip(int ballIndex)
	{
		refreshButtonStatus();
	}
	
	public void changedGold(long gold)
	{
		refreshButtonStatus();
	}
}
