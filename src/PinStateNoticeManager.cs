/*
 * Shows a one-second notice after each roll and then hands control back to the game. setPinState
 * picks a pin-count sprite, a caption and a sound from the roll's type, shows the panel, and
 * starts noticeClosed. That coroutine hides every notice image after one second and calls
 * Game.Instance.setNextRound, so the next round only advances through it. For a strike in stage
 * mode, outside a bonus stage and before the last frame, it then shows the pin-count image again,
 * bounces it, and flies it into the perfect gauge while it shrinks and fades. Only when that
 * flight ends is the gauge updated with player one's strike count.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class PinStateNoticeManager : MonoBehaviour
{
    [SerializeField]
    private Image _bg;
    [SerializeField]
    private Image _noticeText;
    [SerializeField]
    private Image _strikeNumx0;
    [SerializeField]
    private Image _strikeNum0x;
    [SerializeField]
    private Image _noticeTextStrike;
    [SerializeField]
    private Image _pinCount;

    [SerializeField]
    private PerfectGageManager _perfectGage;

    [SerializeField]
    private Sprite _spriteAllSpare;
    [SerializeField]
    private Sprite _spriteBabySplit;
    [SerializeField]
    private Sprite _spriteBeadPost;
    [SerializeField]
    private Sprite _spriteBigFive;
    [SerializeField]
    private Sprite _spriteBigFour;
    [SerializeField]
    private Sprite _spriteCharlty;
    [SerializeField]
    private Sprite _spriteChristmasTree;
    [SerializeField]
    private Sprite _spriteCinncinati;
    [SerializeField]
    private Sprite _spriteClothesLine;
    [SerializeField]
    private Sprite _spriteDimeStore;
    [SerializeField]
    private Sprite _spriteDouble;
    [SerializeField]
    private Sprite _spriteDoubleWood;
    [SerializeField]
    private Sprite _spriteGreekChurch;
    [SerializeField]
    private Sprite _spriteGutter;
    [SerializeField]
    private Sprite _spriteHeavySplit;
    [SerializeField]
    private Sprite _spriteLily;
    [SerializeField]
    private Sprite _spriteMiss;
    [SerializeField]
    private Sprite _spritePerfectGame;
    [SerializeField]
    private Sprite _spritePoisonIvy;
    [SerializeField]
    private Sprite _spriteSpare;
    [SerializeField]
    private Sprite _spriteSplitMade;
    [SerializeField]
    private Sprite _spriteStrike;
    [SerializeField]
    private Sprite _spriteToadEye;
    [SerializeField]
    private Sprite _spriteTurkey;

    /// <summary>
    /// Indexed directly by score.pinCount, so entries 0 to 10 must exist for every count a roll can
    /// give; index 11 is a separate sprite used when a non-strike roll has pinbitmask 0.
    /// </summary>
    [SerializeField]
    private Sprite[] _pinCountSprite = new Sprite[12];

    /// <summary>
    /// Digit sprites indexed by the tens and ones digits of strikeCount, so strikeCount must stay
    /// below 100 for strikeCount/10 to stay in range.
    /// </summary>
    [SerializeField]
    private Sprite[] _strikeCountSprite = new Sprite[10];

    [SerializeField]
    private AudioClip _soundMiss;
    [SerializeField]
    private AudioClip _soundSpare;
    [SerializeField]
    private AudioClip _soundStrike;


    /// <summary>
    /// The first switch picks the pin-count sprite and sound, the second picks the caption or the
    /// strike number. The background is shown only if one of those ended up enabled.
    /// </summary>
    public void setPinState ( Game.SPLIT_TYPE state, Score lastScore, Score score, int pinbitmask, int strikeCount )
    {
        // Passed to noticeClosed, which runs the fly-to-gauge animation only when this is true.
        bool isStrike = false;

        // Undoes what the previous strike animation left on this image (scale zero, moved, alpha
        // zero) before it is shown again.
        _pinCount.rectTransform.localScale = Vector3.one;
        _pinCount.rectTransform.anchoredPosition = Vector2.zero;
        _pinCount.color = Color.white;

        _bg.enabled = true;
        _noticeText.enabled = true;
        _pinCount.enabled = true;

        // Every strike-family type, including the streak types and PERFECT_GAME, plays the strike
        // sound. Non-strike types play the spare sound only when pinbitmask is 0, and otherwise
        // play nothing here.
        switch(state)
        {
            case Game.SPLIT_TYPE.STRIKE:
            case Game.SPLIT_TYPE.DOUBLE:
            case Game.SPLIT_TYPE.TURKEY:
            case Game.SPLIT_TYPE.FOUR_BAGGER:
            case Game.SPLIT_TYPE.FIVE_BAGGER:
            case Game.SPLIT_TYPE.SIX_BAGGER:
            case Game.SPLIT_TYPE.SEVEN_IN_A_ROW:
            case Game.SPLIT_TYPE.EIGHT_CONSECUTIVE_STRIKE:
            case Game.SPLIT_TYPE.NINE_CONSECUTIVE_STRIKE:
            case Game.SPLIT_TYPE.TEN_CONSECUTIVE_STRIKE:
            case Game.SPLIT_TYPE.ELEVEN_CONSECUTIVE_STRIKE:
            case Game.SPLIT_TYPE.PERFECT_GAME:
            case Game.SPLIT_TYPE.OTHER_STRIKE:
                isStrike = true;
                SoundManager.PlaySound(_soundStrike, 1f);

                _pinCount.sprite = _pinCountSprite[score.pinCount];
                break;
            default:
                // Example: SPARE with pinbitmask 0 shows sprite 11 whatever score.pinCount is,
                // while the same type with a non-zero mask shows the count sprite.
                if (pinbitmask == 0)
                {
                    SoundManager.PlaySound(_soundSpare, 1f);

                    _pinCount.sprite = _pinCountSprite[11];
                }
                else _pinCount.sprite = _pinCountSprite[score.pinCount];
                break;
        }

        // Resizes the image to the sprite just chosen, so count sprites of different sizes are
        // each shown at their own size.
        _pinCount.SetNativeSize();

        switch (state)
        {
            case Game.SPLIT_TYPE.ALL_SPARE:
                _noticeText.sprite = _spriteAllSpare;
                break;
            case Game.SPLIT_TYPE.BABY_SPLIT:
                _noticeText.sprite = _spriteBabySplit;
                break;
            case Game.SPLIT_TYPE.BEAD_POST:
                _noticeText.sprite = _spriteBeadPost;
                break;
            case Game.SPLIT_TYPE.BIG_FIVE:
                _noticeText.sprite = _spriteBigFive;
                break;
            case Game.SPLIT_TYPE.BIG_FOUR:
                _noticeText.sprite = _spriteBigFour;
                break;
            case Game.SPLIT_TYPE.CHARLTY:                
                _noticeText.sprite = _spriteCharlty;
                break;
            case Game.SPLIT_TYPE.CHRISTMAS_TREE:
                _noticeText.sprite = _spriteChristmasTree;
                break;
            case Game.SPLIT_TYPE.CINNCINNATI:
                _noticeText.sprite = _spriteCinncinati;
                break;
            case Game.SPLIT_TYPE.CLOTHES_LINE:
                _noticeText.sprite = _spriteClothesLine;
                break;
            case Game.SPLIT_TYPE.DIME_STORE:
                _noticeText.sprite = _spriteDimeStore;
                break;
            case Game.SPLIT_TYPE.DOUBLE:
                _noticeText.sprite = _spriteDouble;
                break;
            case Game.SPLIT_TYPE.DOUBLE_WOOD:
                _noticeText.sprite = _spriteDoubleWood;
                break;
            // Streaks of four or more and OTHER_STRIKE show no caption sprite; they show the
            // strike number plus a fixed strike label. Example: strikeCount 12 gives tens digit 1
            // and ones digit 2, while strikeCount 7 leaves the tens image off and shows only 7.
            case Game.SPLIT_TYPE.FOUR_BAGGER:
            case Game.SPLIT_TYPE.FIVE_BAGGER:
            case Game.SPLIT_TYPE.SIX_BAGGER:
            case Game.SPLIT_TYPE.SEVEN_IN_A_ROW:
            case Game.SPLIT_TYPE.EIGHT_CONSECUTIVE_STRIKE:
            case Game.SPLIT_TYPE.NINE_CONSECUTIVE_STRIKE:
            case Game.SPLIT_TYPE.TEN_CONSECUTIVE_STRIKE:
            case Game.SPLIT_TYPE.ELEVEN_CONSECUTIVE_STRIKE:
            case Game.SPLIT_TYPE.OTHER_STRIKE:
                _noticeText.enabled = false;

                // The tens image is only switched on here. noticeClosed switches it off after each
                // notice, so a single-digit count never keeps an old tens digit.
                if ( ( strikeCount / 10 ) > 0 )
                {
                    _strikeNumx0.enabled = true;
                    _strikeNumx0.sprite = _strikeCountSprite[strikeCount/10];
                    _strikeNumx0.SetNativeSize();
                }

                _strikeNum0x.enabled = true;
                _strikeNum0x.sprite = _strikeCountSprite[strikeCount%10];
                _strikeNum0x.SetNativeSize();

                _noticeTextStrike.enabled = true;
                break;
            case Game.SPLIT_TYPE.GREEK_CHURCH:
                _noticeText.sprite = _spriteGreekChurch;
                break;
            case Game.SPLIT_TYPE.GUTTER:
                _noticeText.sprite = _spriteGutter;
                break;
            case Game.SPLIT_TYPE.HEAVY_SPLIT:
                _noticeText.sprite = _spriteHeavySplit;
                break;
            case Game.SPLIT_TYPE.LILY:
                _noticeText.sprite = _spriteLily;
                break;
            // MISS is the only type whose sound is chosen in this switch. It plays in addition to
            // anything the first switch played, which is the spare sound when pinbitmask was 0.
            case Game.SPLIT_TYPE.MISS:
                SoundManager.PlaySound(_soundMiss, 1f);

                _noticeText.sprite = _spriteMiss;
                break;
            case Game.SPLIT_TYPE.NONE:
                _noticeText.enabled = false;
                break;
            case Game.SPLIT_TYPE.PERFECT_GAME:
                _noticeText.sprite = _spritePerfectGame;
                break;
            case Game.SPLIT_TYPE.POISON_IVY:
                _noticeText.sprite = _spritePoisonIvy;
                break;
            case Game.SPLIT_TYPE.SPARE:
                _noticeText.sprite = _spriteSpare;
                break;
            case Game.SPLIT_TYPE.SPLIT_MADE:
                _noticeText.sprite = _spriteSplitMade;
                break;
            case Game.SPLIT_TYPE.STRIKE:
                _noticeText.sprite = _spriteStrike;
                break;
            case Game.SPLIT_TYPE.TOAD_EYE:
                _noticeText.sprite = _spriteToadEye;
                break;
            case Game.SPLIT_TYPE.TURKEY:
                _noticeText.sprite = _spriteTurkey;
                break;
            // Types not listed show no caption. If no strike label is on either, the background
            // stays hidden.
            default:
                _noticeText.enabled = false;
                break;
        }

        // With NONE or an unlisted type, the pin-count image shows on its own, without the
        // background.
        _bg.enabled = _noticeText.enabled || _noticeTextStrike.enabled;

        // Resizes only when a caption sprite was just set, because disabled cases keep whatever
        // sprite was there before.
        if ( _noticeText.enabled )
        {
            _noticeText.SetNativeSize();
        }

        // Each call starts its own coroutine, so each call schedules its own hide and setNextRound
        // one second later.
        StartCoroutine(noticeClosed(isStrike));
    }

    IEnumerator noticeClosed(bool isStrike)
    {
        // WaitForSeconds follows Time.timeScale, so the notice lasts one second of scaled time.
        yield return new WaitForSeconds(1f);

        _bg.enabled = false;
        _noticeText.enabled = false;
        _pinCount.enabled = false;

        _noticeTextStrike.enabled = false;
        _strikeNumx0.enabled = false;
        _strikeNum0x.enabled = false;

        // Advances the round before any animation, so the game does not wait for the fly-to-gauge
        // effect, and the checks below read state after the advance.
        Game.Instance.setNextRound();

        // The animation needs all of these: a strike, STAGE mode, not a bonus stage, and
        // currentFrame still below currentMaxFrame.
        if (isStrike == false) yield break;
        if (GameManager.Instance.gameMode != GameManager.GameModeType.STAGE) yield break;
        if (GameManager.Instance.isBonusStage) yield break;
        if (Game.Instance.currentFrame >= Game.Instance.currentMaxFrame) yield break;

        // Turns only the pin-count image back on, still showing the strike's sprite, with the
        // scale, position and colour setPinState gave it.
        _pinCount.enabled = true;

        float time = 0f;
        float percent = 0f;
        Vector3 originPos = _pinCount.rectTransform.position;
        Vector3 bounceScale = new Vector3(1.1f,1.1f,1.1f);
        Color color = Color.white;

        // Bounce over 0.25 s: the scale rises from 1 to 1.1 in the first half and falls back in
        // the second, e.g. 1.05 at percent 0.25 and again at 0.75. The last frame can push percent
        // past 1, and Lerp clamps it back to 1.
        while (time <= 0.25f)
        {
            time += Time.deltaTime;
            percent = time / 0.25f;

            _pinCount.rectTransform.localScale = percent < 0.5f ? Vector3.Lerp(Vector3.one, bounceScale, percent * 2) : Vector3.Lerp(bounceScale, Vector3.one, (percent - 0.5f) * 2);

            yield return null;            
        }

        // Second phase, 0.5 s: percent is passed through Utils.EaseIn and then drives the move to
        // the gauge, the shrink to zero and the fade to alpha 0 together.
        time = 0f;

        while (time <= 0.5f)
        {
            time += Time.deltaTime;
            percent = time / 0.5f;

            percent = Utils.EaseIn(percent);

            // The target is read from the gauge's RectTransform every frame. Vector2.Lerp drops z,
            // so the assigned position has z 0.
            _pinCount.rectTransform.position = Vector2.Lerp(originPos, _perfectGage.GetComponent<RectTransform>().position, percent);

            _pinCount.rectTransform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, percent);

            color.a = Mathf.Lerp(1f, 0f, percent);

            _pinCount.color = color;

            yield return null;            
        }
        
        // The gauge is updated only after the flight finishes, using the strike count Game now
        // holds for player one.
        _perfectGage.setPerfectGage(Game.Instance.getStrikeCount(Def.PLAYER_1));
    }
}
