/*
 * Stage select screen. Each enable takes the stage count from Def, sets up the ScrollController
 * with _rowCount as buttons per row, and shows the star total. Leaving asks for an interstitial ad
 * and waits Def.INTERSTITIAL_DELAY before loading the main scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStageSelect : UIScreen
{
    public int _maxStage;

    public int _rowCount;

    [SerializeField]
    private ScrollController _scroll;

    [SerializeField]
    private Text _totalStarCount;
    
	void Awake()
	{
		UIManager.Instance.registScreen("StageSelectUI", this);
	}

    void OnEnable()
    {
        _maxStage = Def.MAX_STAGE;
        _scroll.setScroll(_maxStage, _rowCount);
        // StartCoroutine runs the body up to its first yield at once, so this repeats the
        // setScroll call immediately.
        StartCoroutine(setScroll());
        setTotalStar();
    }

    private System.Collections.IEnumerator setScroll()
    {
        _scroll.setScroll(_maxStage, _rowCount);

        yield break;
    }
    
    private void setTotalStar()
    {
        _totalStarCount.text = string.Format("{0}/{1}", PlayerInfo.Instance.totalStar, 3000);
    }

    public void gotoMain()
    {
        SoundManager.PlaySound(_soundButton);

        StartCoroutine(gotoMainWithAdmob());
    }

    private System.Collections.IEnumerator gotoMainWithAdmob()
    {
        Adapter.Instance.send(MESSAGE.SHOW_ADMOB_INTER);
        // The scene change waits this delay after the ad request, whatever the ad does.
        yield return new WaitForSeconds(Def.INTERSTITIAL_DELAY);

        UIManager.Instance.changeScene("MainScene");
    }
    
    public override bool backkey()
    {
        gotoMain();
        return true;
    }

    public void showItemShop()
    {
        SoundManager.PlaySound(_soundButton);
        
        // Item shop and ball shop open the same ShopPopup with arguments 3 and 2.
        UIManager.Instance.showPopup("ShopPopup", 3);
    }

    public void showBallShop()
    {
        SoundManager.PlaySound(_soundButton);
        
        UIManager.Instance.showPopup("ShopPopup", 2);
    }

    public void showOption()
    {
        SoundManager.PlaySound(_soundButton);
        
        UIManager.Instance.showPopup("SettingPopup");
    }
}
