/*
 * Offers to continue a finished game for a diamond price that grows with each continue already
 * used. Confirming pays and resumes; cancelling or the back key opens the game-over popup, and a
 * shortfall opens the in-game diamond purchase prompt on top.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContinuePopup : UIScreen
{
    [SerializeField]
    private Text _txtDescription;
    [SerializeField]
    private Text _txtPrice;

    void OnEnable()
    {
        setContinuePopup();
    }

    void setContinuePopup()
    {
        int continue_price = 5;

        int n = GameManager.Instance.continueCount;
        // The price is 5 plus the n-th triangular number, so n = 0 costs 5, n = 1 costs 6, n = 2
        // costs 8 and n = 3 costs 11. continueGame recomputes it, so the two formulas must stay
        // identical.
        continue_price += (int)((1 + n) * (n * 0.5f));

        _txtDescription.text = XmlLocalization.GetValue(22);    //300점 이상 도전하기 위해 Continue 하시겠습니까?
        _txtPrice.text = continue_price.ToString();
    }

    public void continueGame()
    {
        SoundManager.PlaySound(_soundButton);
        int continue_price = 5;

        int n = GameManager.Instance.continueCount;
        continue_price += (int)((1 + n) * (n * 0.5f));

        if (continue_price <= PlayerInfo.Instance.Diamond)
        {
            PlayerInfo.Instance.Diamond -= continue_price;
            Game.Instance.continueGame();
            close();
        }
        else
        {
            UIManager.Instance.showPopup("ChoicePopup", (int)ChoicePopup.CHOICE_POPUP_TYPE.PURCHASE_DIAMOND_INGAME, false);
        }
    }

    public void cancelContinue()
    {
        SoundManager.PlaySound(_soundButton);
        close();
        UIManager.Instance.showPopup("GameOverPopup");
    }

    public override bool backkey()
    {
        cancelContinue();
        return true;
    }
}
