/*
 * Shows the local two-player result when its object is enabled. It first removes the saved offline
 * game file under persistentDataPath. It then colours and fills both players' scores from
 * Game.Instance, writes a DRAW or PLAYER n WIN headline from GameManager.Instance.isWin and plays
 * the matching sound. Last, it makes the reward-ad button clickable only when an ad is reported
 * ready and swaps the button's sprite for one that matches the current language code.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultOfflineManager : MonoBehaviour
{

    [SerializeField] private Text _player1Score;
    [SerializeField] private Text _player2Score;
    [SerializeField] private Text _resultText;
    [SerializeField] private GameObject _btnShare;
    [SerializeField] private Button _btnRewardAd;

    [SerializeField] private AudioClip _soundWin;
    [SerializeField] private AudioClip _soundDraw;

    /// <summary>
    /// These are defaults used unless they are set in the Inspector; _winColor also marks both
    /// scores on a draw.
    /// </summary>
    [SerializeField] private Color _winColor = new Color(1.0f, 0.396f, 0.345f);
    [SerializeField] private Color _loseColor = new Color(0.3686f, 0.3686f, 0.3686f);
    [SerializeField] private Color _winTextColor = new Color(0.607f, 0.8705f, 0.345f);
    /// <summary>
    /// Each channel is 255/255, so the draw text is plain white.
    /// </summary>
    [SerializeField] private Color _drawTextColor = new Color(255.0f / 255.0f, 255.0f / 255.0f, 255.0f / 255.0f);

    private void OnEnable()
    {
        // The saved in-progress file is removed once the match has a result.
        string _path = string.Format("{0}{1}", Application.persistentDataPath, "/temp_offline.dat");
        if (System.IO.File.Exists(_path))
        {
            System.IO.File.Delete(_path);
        }

        // Player 1 greys out only on a negative isWin and player 2 only on a positive one, so a
        // draw keeps both in the win colour.
        _player1Score.color = GameManager.Instance.isWin < 0 ? _loseColor : _winColor;
        _player1Score.text = Game.Instance.getTotalScore(Def.PLAYER_1).ToString();
        _player2Score.color = GameManager.Instance.isWin > 0 ? _loseColor : _winColor;
        _player2Score.text = Game.Instance.getTotalScore(Def.PLAYER_2).ToString();

        if (GameManager.Instance.isWin == Def.DRAW)
        {
            //draw
            SoundManager.PlaySound(_soundDraw);
            _resultText.text = "DRAW";
            _resultText.color = _drawTextColor;
        }
        else
        {
            // Any result other than a draw plays the win sound; this screen has no lose sound.
            SoundManager.PlaySound(_soundWin);
            // A positive isWin names player 1 and a negative one names player 2; for example,
            // isWin -1 gives PLAYER 2 WIN.
            _resultText.text = string.Format("PLAYER {0} WIN", GameManager.Instance.isWin > 0 ? 1 : 2);
            _resultText.color = _winTextColor;
        }

        // Ad readiness is read only once here, when the screen is enabled.
        _btnRewardAd.interactable = GameManager.Instance.isRewardAdReady;

        //rewardAd button
        _path = string.Empty;
        // Language codes map to sprite names under RewardAd; some codes differ from the file
        // suffix, such as zhs to zh-hans, zht to zh-hant and pt to pt-br.
        if (GameManager.Instance.myLanguage.Equals("ko"))
        {
            _path = "RewardAd/ad_reward_result_ko";
        }
        else if (GameManager.Instance.myLanguage.Equals("ja"))
        {
            _path = "RewardAd/ad_reward_result_ja";
        }
        else if (GameManager.Instance.myLanguage.Equals("zhs"))
        {
            _path = "RewardAd/ad_reward_result_zh-hans";
        }
        else if (GameManager.Instance.myLanguage.Equals("zht"))
        {
            _path = "RewardAd/ad_reward_result_zh-hant";
        }
        else if (GameManager.Instance.myLanguage.Equals("de"))
        {
            _path = "RewardAd/ad_reward_result_de";
        }
        else if (GameManager.Instance.myLanguage.Equals("it"))
        {
            _path = "RewardAd/ad_reward_result_it";
        }
        else if (GameManager.Instance.myLanguage.Equals("es"))
        {
            _path = "RewardAd/ad_reward_result_es";
        }
        else if (GameManager.Instance.myLanguage.Equals("fr"))
        {
            _path = "RewardAd/ad_reward_result_fr";
        }
        else if (GameManager.Instance.myLanguage.Equals("id"))
        {
            _path = "RewardAd/ad_reward_result_id";
        }
        else if (GameManager.Instance.myLanguage.Equals("pt"))
        {
            _path = "RewardAd/ad_reward_result_pt-br";
        }
        else if (GameManager.Instance.myLanguage.Equals("vi"))
        {
            _path = "RewardAd/ad_reward_result_vi";
        }
        else if (GameManager.Instance.myLanguage.Equals("tr"))
        {
            _path = "RewardAd/ad_reward_result_tr";
        }
        else if (GameManager.Instance.myLanguage.Equals("th"))
        {
            _path = "RewardAd/ad_reward_result_th";
        }
        else if (GameManager.Instance.myLanguage.Equals("ru"))
        {
            _path = "RewardAd/ad_reward_result_ru";
        }
        else if (GameManager.Instance.myLanguage.Equals("hi"))
        {
            _path = "RewardAd/ad_reward_result_hi";
        }
        else
        {
            // Any code not listed above falls back to the English sprite.
            _path = "RewardAd/ad_reward_result_en";
        }
        // The sprite is replaced on the button's own Image component.
        _btnRewardAd.GetComponent<Image>().sprite = Resources.Load<Sprite>(_path);
    }
}
