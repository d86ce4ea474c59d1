/*
 * Fills the multiplayer result screen each time it is enabled, using GameManager.Instance.isWin. A
 * positive value counts as a win, a negative one as a loss and zero as a draw, and each adds to
 * PlayerInfo's tally and plays the matching sound. It shows both totals from Game, adds player
 * one's total to multiTotalScore and assigns it to multiBestScore, and colours the scores by
 * outcome. The label is chosen by comparing isWin with Def.DRAW and Def.WIN, and isPerfectGame(1)
 * decides whether multiPerfectCount grows.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultMultiKorManager : MonoBehaviour
{
    [SerializeField]
    private Text _enemyName;
    [SerializeField]
    private Text _resultText;
    [SerializeField]
    private Text _myScore;
    [SerializeField]
    private Text _enemyScore;

    [SerializeField]
    private AudioClip _soundWin;
    [SerializeField]
    private AudioClip _soundDraw;
    [SerializeField]
    private AudioClip _soundLose;

    [SerializeField]
    private GameObject _btnShare;

    [SerializeField]
    private Color _winColor = new Color(1f, 0.396f, 0.345f);
    [SerializeField]
    private Color _loseColor = new Color(0.3686f, 0.3686f, 0.3686f);

    [SerializeField]
    private Color _winTextColor = new Color(0.607f, 0.8705f, 0.345f);
    [SerializeField]
    private Color _drawTextColor = new Color(1f, 1f, 1f);
    [SerializeField]
    private Color _loseTextColor = new Color(0.7333f, 0.2862f, 0.3137f);

    private void OnEnable()
    {
        if (GameManager.Instance.isWin > 0)
        {
            SoundManager.PlaySound(_soundWin, 1f);

            PlayerInfo.Instance.win++;
        }
        else if (GameManager.Instance.isWin < 0)
        {
            SoundManager.PlaySound(_soundLose, 1f);

            PlayerInfo.Instance.lose++;
        }
        else
        {
            SoundManager.PlaySound(_soundDraw, 1f);

            PlayerInfo.Instance.draw++;
        }

        _enemyName.text = GameManager.Instance.enemyName;

        // PLAYER_1's total is shown as this player's score and PLAYER_MULTI's as the opponent's.
        int myTotalScore = Game.Instance.getTotalScore(Def.PLAYER_1);

        // stats multi score
        PlayerInfo.Instance.multiTotalScore += myTotalScore;
        PlayerInfo.Instance.multiBestScore = myTotalScore;

        // On a draw (isWin 0) both scores get _winColor; only the losing side gets _loseColor.
        _myScore.color = GameManager.Instance.isWin < 0 ? _loseColor : _winColor;
        _myScore.text = myTotalScore.ToString();

        _enemyScore.color = GameManager.Instance.isWin > 0 ? _loseColor : _winColor;
        _enemyScore.text = Game.Instance.getTotalScore(Def.PLAYER_MULTI).ToString();

        // This chain tests equality with the Def constants, not the sign, and any value matching
        // neither shows LOSE.
        if (GameManager.Instance.isWin == Def.DRAW)
        {
            SoundManager.PlaySound(_soundDraw, 1f);
            _resultText.text = "DRAW";
            _resultText.color = _drawTextColor;
        }
        else if (GameManager.Instance.isWin == Def.WIN)
        {
            SoundManager.PlaySound(_soundWin, 1f);
            _resultText.text = "WIN";
            _resultText.color = _winTextColor;
        }
        else
        {
            SoundManager.PlaySound(_soundLose, 1f);
            _resultText.text = "LOSE";
            _resultText.color = _loseTextColor;
        }

        // Runs after the counters and labels are set, so the perfect count grows whatever the
        // match result was.
        if (Game.Instance.isPerfectGame(1))
        {
            PlayerInfo.Instance.multiPerfectCount++;
        }
    }
}
