/*
 * Banner that shows one of three alerts: the 100-pin alert takes priority over the bonus alert,
 * which takes priority over the numbered stage alert.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageAlert : MonoBehaviour {

    [SerializeField] private Text _stageText;
    [SerializeField] private GameObject _stageAlert;
    [SerializeField] private GameObject _bonusAlert;
    [SerializeField] private GameObject _100PinAlert;

    public void setStageAlert() {
        if (GameManager.Instance.gameMode == GameManager.GameModeType.PIN_100) {
            set100PinAlert();
        } else if (GameManager.Instance.isBonusStage) {
            setBonusAlert();
        } else {
            setStageNum();
        }
    }

    /// <summary>
    /// Each of the three setters writes all three alert objects, so only one is visible; the stage
    /// text reads, for example, "7 STAGE" for level 7 and is disabled in the other two cases.
    /// </summary>
    void setStageNum() {
        _stageText.enabled = true;
        _stageAlert.SetActive(true);
        _bonusAlert.SetActive(false);
        _100PinAlert.SetActive(false);
        int level = PlayerInfo.Instance.level;
        _stageText.text = string.Format("{0} STAGE", level);
    }

    void setBonusAlert() {
        _stageText.enabled = false;
        _stageAlert.SetActive(false);
        _bonusAlert.SetActive(true);
        _100PinAlert.SetActive(false);
    }

    void set100PinAlert() {
        _stageText.enabled = false;
        _stageAlert.SetActive(false);
        _bonusAlert.SetActive(false);
        _100PinAlert.SetActive(true);
    }
}
