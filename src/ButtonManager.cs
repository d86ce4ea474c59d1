/*
 * Sets up one stage button from the player's progress and starts that stage when it is pressed.
 * setButton decides whether the number plays as a bonus stage. It then picks the bonus,
 * bonus-lock, lock or graded open sprite and shows or hides the button and its guide line against
 * maxStage. The Button is enabled only up to one stage past clearLevel. startGame copies the
 * stored number and bonus flag into PlayerInfo and GameManager and then loads the matching scene.
 */
using UnityEngine;
using UnityEngine.UI;

public enum LaneType
{
	Lane_1,
	Lane_2,
	Lane_3,
	Lane_4,
	Lane_5,
	Lane_Bonus1,
}

public enum BGType
{
	BG_1,
	BG_2,
	BG_3,
	BG_4,
	BG_5,
	BG_Bonus1,
}

public class ButtonManager : MonoBehaviour
{
    private int _number;

    private bool _isBonus;

    [SerializeField]
    private Image _buttonImage;

    [SerializeField]
    private Text _stageNumber;

	[SerializeField]
	private RectTransform _guideLine;

    [SerializeField]
    private Sprite _spriteBonus;

    [SerializeField]
    private Sprite _spriteBonusLock;

    [SerializeField]
    private Sprite _spriteLock;

    [SerializeField]
    private Sprite[] _spriteOpen = new Sprite[5];

	private Vector2 _guideDistance = Vector2.zero;

    [SerializeField]
    private AudioClip _soundButton;

	void Awake()
	{
		if( _guideLine != null )
		{
			// Stores the absolute x and y offset between this button and its guide line.
			_guideDistance = GetComponent<RectTransform>().anchoredPosition - _guideLine.GetComponent<RectTransform>().anchoredPosition;
			_guideDistance.x = Mathf.Abs ( _guideDistance.x );
			_guideDistance.y = Mathf.Abs ( _guideDistance.y );
		}
	}

    public void setButton(int number, int maxStage)
    {
        _number = number;

        _stageNumber.text = number.ToString();

        string filePath = string.Format("BMap/{0}", number);

        // Only some stages can be bonus stages. From 20 on, clearLevel must reach number − 10, so
        // stage 25 needs 15. Stages 6 and 10 need number − 4, so stage 6 needs 2. No other number
        // qualifies.
        bool isIncludeBonusLevel = false;
        if( number >= 20 )
        {
            isIncludeBonusLevel = PlayerInfo.Instance.clearLevel >= number - 10;
        }
        else if( number == 6 || number == 10 )
        {
            isIncludeBonusLevel = PlayerInfo.Instance.clearLevel >= number - 4;
        }

        // Once clearBonusLevel reaches this number, the bonus is treated as played and the stage
        // shows as normal.
        bool isBonusPlayLevel = PlayerInfo.Instance.clearBonusLevel < number;

        // A bonus also needs a resource at BMap/{number}. Without it the stage stays normal.
        if ( isIncludeBonusLevel && isBonusPlayLevel && Resources.Load(filePath) != null)
        {
            _isBonus = true;
        }
        else
        {
            _isBonus = false;
        }

        if (_isBonus)
        {
            _stageNumber.enabled = false;

            // A bonus more than one stage past clearLevel gets the bonus-lock sprite. With
            // clearLevel 14, stage 16 is locked and stage 15 is not.
            if( (PlayerInfo.Instance.clearLevel + 1) < number )
            {
                _buttonImage.sprite = _spriteBonusLock;
            }
            else
            {
                _buttonImage.sprite = _spriteBonus;
            }
        }
        else
        {
            _stageNumber.enabled = true;
        }

        // Rows are counted by rounding up, so the last row can hold numbers above maxStage. Those
        // buttons are hidden.
        if (number <= 0)
        {
            gameObject.SetActive(false);
        }
        else if (number > maxStage)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
        }

		if( _guideLine != null )
		{
			if( number <= 1 ) //index_0, number_1
			{
				_guideLine.gameObject.SetActive(false);
			}
			else if( number > maxStage )
			{
				_guideLine.gameObject.SetActive(false);
			}
			else
			{
				_guideLine.gameObject.SetActive(true);
			}
		}

        // The same next-playable rule turns interaction on or off for every stage, bonus or
        // normal. Sprite and label changes here apply only to normal stages.
        if ((PlayerInfo.Instance.clearLevel + 1) < number)
        {
            GetComponent<Button>().enabled = false;

            if (!_isBonus)
            {
                _buttonImage.sprite = _spriteLock;
                _stageNumber.enabled = false;
            }
        }
        else
        {
            GetComponent<Button>().enabled = true;

            if (!_isBonus)
            {
                // getClearGrade indexes _spriteOpen, so the grade must fall within the array
                // length, which is 5 by default.
                _buttonImage.sprite = _spriteOpen[PlayerInfo.Instance.getClearGrade(number)];
                _stageNumber.enabled = true;
            }
        }

        // Resizes the Image to match whichever sprite was chosen.
        _buttonImage.SetNativeSize();
    }

	public void setGuideLine(Vector2 position)
	{
		if( _guideLine != null )
		{
			_guideLine.anchoredPosition = position;
		}
	}

    public void startGame()
    {
        SoundManager.PlaySound(_soundButton);
        
        // Both values are written before the scene change, so they are already set when the next
        // scene loads.
        PlayerInfo.Instance.level = _number;
        GameManager.Instance.isBonusStage = _isBonus;

		if (_isBonus)
		{
			UIManager.Instance.changeScene("BonusScene");
		}
		else
		{
			UIManager.Instance.changeScene("GameScene");
		}
    }
}
