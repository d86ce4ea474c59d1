/*
 * Single-offer popup that shows the 10000 pack and its store price below clear level 50, and the
 * 50000 pack from level 50 on.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpecialShopPopup : UIScreen {
    [SerializeField] private GameObject _package1;
    [SerializeField] private GameObject _package3;
    [SerializeField] private Text _txtPrice;

    private void OnEnable() {
        bool isPackage1 = PlayerInfo.Instance.clearLevel < 50;
        _package1.SetActive(isPackage1);
        _package3.SetActive(!isPackage1);
        _txtPrice.text = isPackage1 ? GameManager.Instance.getInappPrice(Def.INAPP_PACK_10000) : GameManager.Instance.getInappPrice(Def.INAPP_PACK_50000);
    }
    public void OnClick() {
        close();
        // Uses the same level test as OnEnable, so level 49 buys the 10000 pack and level 50 buys
        // the 50000 pack, matching what was displayed.
        if (PlayerInfo.Instance.clearLevel < 50) {
            Adapter.Instance.send(MESSAGE.INAPP_PURCHASE, Def.INAPP_PACK_10000);
        } else {
            Adapter.Instance.send(MESSAGE.INAPP_PURCHASE, Def.INAPP_PACK_50000);
        }
    }
}
