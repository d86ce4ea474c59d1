/*
 * Tabbed shop popup with four tabs (diamond, gold, ball, item) that all go through one switch,
 * setTapSprite, which sets every tab background, tab icon and content panel from a single index so
 * that only one tab looks selected and one panel shows. The screen can open straight onto a tab
 * through setExtraValue, and each tab button plays the click sound before switching. A nested
 * special-offer overlay closes from its own button or from the back key, which handles the overlay
 * before the base screen's handling runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopPopup : UIScreen {

    [SerializeField] private GameObject _diamondPanel;
    [SerializeField] private GameObject _goldPanel;
    [SerializeField] private GameObject _ballPanel;
    [SerializeField] private GameObject _itemPanel;

    [SerializeField] private Sprite _sprTapOn;
    [SerializeField] private Sprite _sprTapOff;
    [SerializeField] private Sprite _sprDiamondOn;
    [SerializeField] private Sprite _sprDiamondOff;
    [SerializeField] private Sprite _sprGoldOn;
    [SerializeField] private Sprite _sprGoldOff;
    [SerializeField] private Sprite _sprBallOn;
    [SerializeField] private Sprite _sprBallOff;
    [SerializeField] private Sprite _sprItemOn;
    [SerializeField] private Sprite _sprItemOff;


    [SerializeField] private Image _imgDiamondTap;
    [SerializeField] private Image _imgDiamondTapIcon;
    [SerializeField] private Image _imgGoldTap;
    [SerializeField] private Image _imgGoldTapIcon;
    [SerializeField] private Image _imgBallTap;
    [SerializeField] private Image _imgBallTapIcon;
    [SerializeField] private Image _imgItemTap;
    [SerializeField] private Image _imgItemTapIcon;

    [SerializeField] private GameObject _specialPopup;
    [SerializeField] private Text _specialPrice;

    private void OnEnable() {
    }
    /// <summary>
    /// The extra value is used as the tab index to open on, with the same 0 to 3 numbering as
    /// setTapSprite.
    /// </summary>
    public override void setExtraValue(int extraValue) {
        setTapSprite(extraValue);
    }

    /// <summary>
    /// Index 0 is diamond, 1 gold, 2 ball and 3 item. Every image and panel is written on each
    /// call, so no earlier tab stays lit; an index outside 0 to 3, such as 5, shows all tabs off
    /// and hides all four panels.
    /// </summary>
    void setTapSprite(int tabIndex) {
        _imgDiamondTap.sprite = (tabIndex == 0) ? _sprTapOn : _sprTapOff;
        _imgDiamondTapIcon.sprite = (tabIndex == 0) ? _sprDiamondOn : _sprDiamondOff;

        _imgGoldTap.sprite = (tabIndex == 1) ? _sprTapOn : _sprTapOff;
        _imgGoldTapIcon.sprite = (tabIndex == 1) ? _sprGoldOn : _sprGoldOff;

        _imgBallTap.sprite = (tabIndex == 2) ? _sprTapOn : _sprTapOff;
        _imgBallTapIcon.sprite = (tabIndex == 2) ? _sprBallOn : _sprBallOff;

        _imgItemTap.sprite = (tabIndex == 3) ? _sprTapOn : _sprTapOff;
        _imgItemTapIcon.sprite = (tabIndex == 3) ? _sprItemOn : _sprItemOff;

        _diamondPanel.SetActive(tabIndex == 0);
        _goldPanel.SetActive(tabIndex == 1);
        _ballPanel.SetActive(tabIndex == 2);
        _itemPanel.SetActive(tabIndex == 3);
    }

    public void showDiamond() {
        SoundManager.PlaySound(_soundButton, 1f);
        setTapSprite(0);
    }

    public void showGold() {
        SoundManager.PlaySound(_soundButton, 1f);
        setTapSprite(1);
    }

    public void showBall() {
        SoundManager.PlaySound(_soundButton, 1f);
        setTapSprite(2);
    }

    public void showItem() {
        SoundManager.PlaySound(_soundButton, 1f);
        setTapSprite(3);
    }

    public void closeSpecialPopup() {
        SoundManager.PlaySound(_soundButton, 1f);
        _specialPopup.SetActive(false);
    }

    public void buySpecial() {
        // Closing first hides the overlay and plays the click sound before the purchase request
        // for the 30000 pack is sent.
        closeSpecialPopup();
        Adapter.Instance.send(MESSAGE.INAPP_PURCHASE, Def.INAPP_PACK_30000);
    }

    public override bool backkey() {
        // While the overlay is open, the back key closes only the overlay and reports the key as
        // handled; otherwise the base screen decides.
        if(_specialPopup.activeSelf) {
            closeSpecialPopup();
            return true;
        }
        return base.backkey();
    }
}
