/*
 * Handles the bonus-stage result screen each time it is enabled. It deletes temp_stage.dat from
 * persistent storage, records the current level as clearBonusLevel, and credits one diamond per
 * ten bonus pins right away. It then sets the reward-ad button's state and its language-specific
 * image, and starts countOn. After a one-second pause, countOn counts the shown pin total and
 * diamond figure up from zero over TOTAL_TIME seconds. The diamonds are credited before the count
 * starts, so the count-up only changes what is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.IO;

public class ResultBonusManager : MonoBehaviour
{    
    [SerializeField]
    private Text _numX00;
    [SerializeField]
    private Text _num0X0;
    [SerializeField]
    private Text _num00X;
    [SerializeField]
    private Text _diamondCount;
    [SerializeField]
    private GameObject _btnShare;
    [SerializeField]
    private Button _btnRewardAd;

    private float TOTAL_TIME = 1.5f;

    private void OnEnable()
    {
        string path = string.Format("{0}{1}", Application.persistentDataPath, "/temp_stage.dat");

        // The delete runs only if the file is present, so a missing file is skipped.
        if ( File.Exists ( path ) )
        {
            File.Delete(path);
        }

        PlayerInfo.Instance.clearBonusLevel = PlayerInfo.Instance.level;
        _numX00.text = "0";
        _num0X0.text = "0";
        _num00X.text = "0";
        _diamondCount.text = "0";

        int bonusPinCount = Game.Instance.getBonusTotalPin();

        // Integer division drops the remainder: 57 pins give 5 diamonds, and 9 pins give none.
        PlayerInfo.Instance.Diamond += bonusPinCount/10;

		// Read once at enable time; the button does not follow later changes while the screen
		// stays open.
		_btnRewardAd.interactable = GameManager.Instance.isRewardAdReady;

        path = string.Empty;

        // Each listed language code maps to a sprite under Resources, and any other code falls
        // back to the _en image. The zhs, zht and pt codes map to file names spelled differently
        // from the code.
        if (GameManager.Instance.myLanguage.Equals("ko"))
        {
            path = "RewardAd/ad_reward_result_ko";
        }
        else if (GameManager.Instance.myLanguage.Equals("ja"))
        {
            path = "RewardAd/ad_reward_result_ja";
        }
        else if (GameManager.Instance.myLanguage.Equals("zhs"))
        {
            path = "RewardAd/ad_reward_result_zh-hans";
        }
        else if (GameManager.Instance.myLanguage.Equals("zht"))
        {
            path = "RewardAd/ad_reward_result_zh-hant";
        }
        else if (GameManager.Instance.myLanguage.Equals("de"))
        {
            path = "RewardAd/ad_reward_result_de";
        }
        else if (GameManager.Instance.myLanguage.Equals("it"))
        {
            path = "RewardAd/ad_reward_result_it";
        }
        else if (GameManager.Instance.myLanguage.Equals("es"))
        {
            path = "RewardAd/ad_reward_result_es";
        }
        else if (GameManager.Instance.myLanguage.Equals("fr"))
        {
            path = "RewardAd/ad_reward_result_fr";
        }
        else if (GameManager.Instance.myLanguage.Equals("id"))
        {
            path = "RewardAd/ad_reward_result_id";
        }
        else if (GameManager.Instance.myLanguage.Equals("pt"))
        {
            path = "RewardAd/ad_reward_result_pt-br";
        }
        else if (GameManager.Instance.myLanguage.Equals("vi"))
        {
            path = "RewardAd/ad_reward_result_vi";
        }
        else if (GameManager.Instance.myLanguage.Equals("tr"))
        {
            path = "RewardAd/ad_reward_result_tr";
        }
        else if (GameManager.Instance.myLanguage.Equals("th"))
        {
            path = "RewardAd/ad_reward_result_th";
        }
        else if (GameManager.Instance.myLanguage.Equals("ru"))
        {
            path = "RewardAd/ad_reward_result_ru";
        }
        else if (GameManager.Instance.myLanguage.Equals("hi"))
        {
            path = "RewardAd/ad_reward_result_hi";
        }
        else
        {
            path = "RewardAd/ad_reward_result_en";
        }

        // Resources.Load returns null when no sprite exists at the path, which leaves the Image
        // without a sprite.
        _btnRewardAd.GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

        StartCoroutine(countOn(bonusPinCount));
    }

    /// <summary>
    /// percent is clamped to 1 and the loop exits once time reaches TOTAL_TIME, so the last frame
    /// shows targetNum exactly. Example with 257 pins at percent 0.5: currentNum is 128, shown as
    /// digits 1, 2, 8 with 12 diamonds. Totals of 1000 or more put the extra digits in the hundreds
    /// field.
    /// </summary>
    IEnumerator countOn(int targetNum)
    {
        yield return new WaitForSeconds(1f);

        int currentNum = 0;
        float time = 0f;
        float percent = 0f;

        while(true)
        {
            time += Time.deltaTime;
            percent = time / TOTAL_TIME;

            if (percent > 1) percent = 1;

            // The int cast truncates, so intermediate values round down.
            currentNum = (int)Mathf.Lerp(0, targetNum, percent);

            _numX00.text = string.Format("{0:0}", currentNum / 100);
            _num0X0.text = string.Format("{0:0}", currentNum % 100 / 10);
            _num00X.text = string.Format("{0:0}", currentNum % 10);
            _diamondCount.text = string.Format("{0:0}", currentNum / 10);

            if (time >= TOTAL_TIME) break;

            yield return null;
        }
    }
}
