/*
 * Profile screen. Each time it is enabled, it loads the flag sprite for myNational from Resources
 * and fills every text field from PlayerInfo counters. The back key and gotoMain both return to
 * the main menu screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIProfile : UIScreen
{
    [SerializeField]
    private Image _imgFlag;

    [SerializeField]
    private Text _txtName;

    [SerializeField]
    private Text _txtRecord;

	[SerializeField]
	private Text _txtMultiTotal;

	[SerializeField]
	private Text _txtMultiBest;

	[SerializeField]
	private Text _txtMultiStrike;

	[SerializeField]
	private Text _txtMultiSpare;

    [SerializeField]
    private Text _txtLastStage;

    [SerializeField]
    private Text _txtTotalGetStar;

    [SerializeField]
    private Text _txtStageStrike;

    [SerializeField]
    private Text _txtStageSpare;

    void OnEnable()
    {
        string filePath = string.Format("Flag/{0}", GameManager.Instance.myNational);
        // Resources.Load returns null when nothing exists at Flag/{myNational}, which leaves the
        // Image without a sprite.
        _imgFlag.sprite = Resources.Load<Sprite>(filePath);

        _txtName.text = "Player Record";

        int total = PlayerInfo.Instance.win + PlayerInfo.Instance.draw + PlayerInfo.Instance.lose;
        int winRate = 0;

        // Integer division truncates, so 2 wins in 3 games shows 66%. With no games the rate stays
        // 0 and no division happens.
        if( total > 0 )
        {
            winRate = PlayerInfo.Instance.win * 100 / total;
        }

        _txtRecord.text = string.Format("Total {0} / Win {1} ({2}%)", total, PlayerInfo.Instance.win, winRate);
		_txtMultiTotal.text = string.Format("{0} Score", PlayerInfo.Instance.multiTotalScore);
		_txtMultiBest.text = string.Format("{0} Score", PlayerInfo.Instance.multiBestScore);
		_txtMultiStrike.text = string.Format("{0} Count", PlayerInfo.Instance.multiStrikeCount);
		_txtMultiSpare.text = string.Format("{0} Count", PlayerInfo.Instance.multiSpareCount);
        _txtLastStage.text = string.Format("{0} Step", PlayerInfo.Instance.clearLevel);
        // Stars are shown against a fixed total of 3000.
        _txtTotalGetStar.text = string.Format("{0} / {1}", PlayerInfo.Instance.totalStar, 3000);
        _txtStageStrike.text = string.Format("{0} Count", PlayerInfo.Instance.stageStrikeCount);
        _txtStageSpare.text = string.Format("{0} Count", PlayerInfo.Instance.stageSpareCount);
    }

    public void gotoMain()
    {
        UIManager.Instance.showScreen("MainMenuUI");
    }
    
    public void showSetting()
    {
        UIManager.Instance.showPopup("SettingPopup");
    }

    public override bool backkey()
    {
        gotoMain();
        return true;
    }
}
