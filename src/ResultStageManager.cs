/*
 * Builds the single-player stage result screen when its object is enabled. It clears the saved
 * stage file and grades the run from 0 to 4, checking for a perfect game first and then the score
 * thresholds. It records best score, clear grade, clear level and perfect count in PlayerInfo, and
 * pays any one-time bonus plus the grade reward into Gold. The grade is kept in _grade, which
 * setStarAnimation reads to start that many ResultStarController animations, while
 * setBonusRewardAnimation counts a bonus up on its own panel. The rest fills the result texts,
 * enables the next button and localises the reward-ad button sprite.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResultStageManager : MonoBehaviour
{
    [SerializeField] private Image _highGame;
    [SerializeField] private GameObject _panel;
    [SerializeField] private GameObject _bonusPanel;
    [SerializeField] private Text _bonusReward;
    [SerializeField] private Text _stageResult;
    [SerializeField] private ResultStarController _perfectImage;
    [SerializeField] private Text _totalScore;
    [SerializeField] private Text _bestScore;
    [SerializeField] private Image _rewardIcon;
    [SerializeField] private Text _rewardText;
    [SerializeField] private Text _requireScore;
    [SerializeField] private Button _nextButton;
    [SerializeField] private GameObject _btnShare;
    [SerializeField] private Button _btnRewardAd;

    [SerializeField] private AudioClip _soundPerfect;
    [SerializeField] private AudioClip _soundClear;
    [SerializeField] private AudioClip _soundFail;

    [SerializeField] private Color _clearColor = new Color (1.0f, 0.7843f, 0.2705f);
    [SerializeField] private Color _failColor = new Color(0.7333f, 0.2862f, 0.3137f);
    /// <summary>
    /// Holds three star slots in display order; grade 4 also uses _perfectImage.
    /// </summary>
    [SerializeField] private ResultStarController[] _starImage = new ResultStarController[3];

    [SerializeField] private Color _clearTotalScoreColor = new Color(1.0f, 0.396f, 0.345f);
    [SerializeField] private Color _failTotalScoreColor = new Color(0.3686f, 0.3686f, 0.3686f);

    /// <summary>
    /// 0 is a fail, 1 to 3 follow the score thresholds and 4 is a perfect game; OnEnable sets it
    /// before setStarAnimation reads it.
    /// </summary>
    private int _grade = 0;

    private void OnEnable()
    {
        // The saved in-progress stage file is removed once the stage has a result.
        string _path = string.Format("{0}{1}", Application.persistentDataPath, "/temp_stage.dat");
        if (System.IO.File.Exists(_path))
        {
            System.IO.File.Delete(_path);
        }

        // Only player 1's score is graded in stage mode.
        int totalScore = Game.Instance.getTotalScore(Def.PLAYER_1);
        int _currentLevel = PlayerInfo.Instance.level;

        //High Game
        _highGame.enabled = PlayerInfo.Instance.setBestScore(_currentLevel, totalScore);

        //Grade
        if (Game.Instance.isPerfectGame(1))
        {
            //perfect
            _grade = 4;

            //최초 클리어와 상관없이 누적
            PlayerInfo.Instance.stagePerfectCount++;

        }
        else if (totalScore >= GameManager.Instance.stageScore3)
        {
            // Thresholds are checked from highest to lowest, so the first one met decides; with
            // stageScore1 to 3 at 100, 150 and 200, a score of 170 misses 200 and lands in grade
            // 2.
            _grade = 3;
        }
        else if (totalScore >= GameManager.Instance.stageScore2)
        {
            _grade = 2;
        }
        else if (totalScore >= GameManager.Instance.stageScore1)
        {
            _grade = 1;
        }
        else
        {
            //fail
            _grade = 0;
        }

        //보너스 보상
        bool _isBonusReward = false;
        // Only stages 5 and 10 carry a bonus, of 10000 and 20000 gold.
        int _bonusValue = 0;

        if (_currentLevel == 5)
        {
            _isBonusReward = true;
            _bonusValue = 10000;
        }
        else if (_currentLevel == 10)
        {
            _isBonusReward = true;
            _bonusValue = 20000;
        }

        // The bonus is paid once per level: bonusRewardLevel is raised to this level, so clearing
        // stage 5 again finds 5 < 5 false; a failed run (grade 0) never pays.
        if (_grade > 0 && _isBonusReward && PlayerInfo.Instance.bonusRewardLevel < _currentLevel)
        {
            PlayerInfo.Instance.Gold += _bonusValue;
            PlayerInfo.Instance.bonusRewardLevel = _currentLevel;

            // The normal panel is swapped out for the bonus panel, which starts at + 0 before the
            // count-up.
            _panel.SetActive(false);
            _bonusPanel.SetActive(true);
            _bonusReward.text = string.Format("+ {0}", 0);

            StartCoroutine(setBonusRewardAnimation(_bonusValue));
        }

        // Perfect outranks clear, and only grade 0 plays the fail sound.
        if (_grade >= 4)
            SoundManager.PlaySound(_soundPerfect);
        else if (_grade > 0)
            SoundManager.PlaySound(_soundClear);
        else
            SoundManager.PlaySound(_soundFail);

        //next button enable
        bool _isNextEnable = false;

        // Next is never enabled at level 999 or above.
        if (_currentLevel < 999)
        {
            // An already cleared level lets the player move on even after failing a replay; this
            // check uses clearLevel before it is updated below.
            if (_currentLevel <= PlayerInfo.Instance.clearLevel)
            {
                _isNextEnable = true;
            }

            if (_grade > 0)
                _isNextEnable = true;
        }

        _nextButton.interactable = _isNextEnable;

        //clear level
        PlayerInfo.Instance.setClearGrade(_currentLevel, _grade);

        // On any clear, clearLevel is set to this level.
        if (_grade > 0)
        {
            //clear
            PlayerInfo.Instance.clearLevel = _currentLevel;
            _stageResult.text = string.Format("{0} STAGE CLEAR", _currentLevel);
            _stageResult.color = _clearColor;
        }
        else
        {
            //fail
            _stageResult.text = string.Format("{0} STAGE FAILURE", _currentLevel);
            _stageResult.color = _failColor;
        }

        // This must run after _grade is set above, since it only reads the field.
        setStarAnimation();

        //totalScore
        this._totalScore.text = totalScore.ToString();
        // The total score is coloured by clear or fail, not by perfect.
        if (_grade > 0)
            this._totalScore.color = _clearTotalScoreColor;
        else
            this._totalScore.color = _failTotalScoreColor;

        // Read after setBestScore, so a new best already shows here.
        _bestScore.text = string.Format("BEST {0}", PlayerInfo.Instance.getBestScore(_currentLevel));


        if (_grade > 0)
        {
            //reward
            int _reward = 0;
            // default shares case 1, so any other grade value pays the grade-1 reward.
            switch (_grade)
            {
                case 1:
                default:
                    _reward = GameManager.Instance.stageReward1;
                    break;
                case 2:
                    _reward = GameManager.Instance.stageReward2;
                    break;
                case 3:
                    _reward = GameManager.Instance.stageReward3;
                    break;
                case 4:
                    _reward = GameManager.Instance.stageRewardPerfect;
                    break;
            }

            // Added on every clear, replays included, unlike the once-only stage bonus.
            PlayerInfo.Instance.Gold += _reward;

            _requireScore.enabled = false;
            _rewardIcon.enabled = true;
            _rewardText.enabled = true;

            string _reward_str = Utils.getNumberUnit(_reward);
            // From 1000 up, the last character of the formatted string is drawn at size 30 through
            // rich text, and the rest at normal size.
            if (_reward >= 1000)
                _rewardText.text = string.Format("+ {0}<size=30>{1}</size>", _reward_str.Substring(0, _reward_str.Length - 1), _reward_str.Substring(_reward_str.Length - 1));
            else
                _rewardText.text = string.Format("+ {0}", _reward_str);

        }
        else
        {
            _requireScore.enabled = true;
            _rewardIcon.enabled = false;
            _rewardText.enabled = false;

            // A failed run shows the lowest threshold needed to clear.
            _requireScore.text = string.Format("CLEAR {0}", GameManager.Instance.stageScore1);
        }

        // Ad readiness is read only once, on enable.
        _btnRewardAd.interactable = GameManager.Instance.isRewardAdReady;

        //rewardAd button
        _path = string.Empty;
        // Uses the same language-code-to-sprite mapping as the offline result screen, including
        // zhs, zht and pt mapping to longer suffixes.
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
            // Unlisted codes fall back to the English sprite.
            _path = "RewardAd/ad_reward_result_en";
        }
        _btnRewardAd.GetComponent<Image>().sprite = Resources.Load<Sprite>(_path);
    }

    /// <summary>
    /// Starts one star per grade point, up to three, each with its own index so later stars wait
    /// longer; for example, grade 2 starts stars 0 and 1. On a perfect (grade 4) all three stars
    /// are told to hide after their effect, and the perfect image plays as index 3 and stays shown.
    /// </summary>
    public void setStarAnimation()
    {
        // A fail shows no stars.
        if (_grade <= 0)
            return;

        for (int i = 0; i < 3; i++)
        {
            if (i < _grade)
            {
                _starImage[i].setAction(i, (_grade == 4));
            }
        }

        if (_grade == 4)
        {
            _perfectImage.setAction(3, false);
        }
    }

    /// <summary>
    /// Waits 0.8 s, then counts the bonus label from 0 to rewardValue over about one second.
    /// </summary>
    IEnumerator setBonusRewardAnimation(int rewardValue)
    {
        float _time = 0.0f;
        float _percent = 0.0f;

        yield return new WaitForSeconds(0.8f);

        while (_time <= 1.0f)
        {
            _time += Time.deltaTime;
            _percent = _time / 1.0f;
            // Mathf.Lerp clamps percent to 1, so a last frame that overshoots still shows
            // rewardValue.
            _bonusReward.text = string.Format("+ {0:#}", Mathf.Lerp(0, rewardValue, _percent));
            yield return null;
        }

        // After the loop, writes the exact integer in place of the formatted float text.
        _bonusReward.text = string.Format("+ {0}", rewardValue);
    }
}
