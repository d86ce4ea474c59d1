/*
 * Fills one row of stage buttons for a given row index, so that a fixed set of row objects can
 * show any part of the stage list. Each button gets stage number index × button count + position +
 * 1. When reverse is required, odd rows mirror the button and guide-line positions across the
 * vertical axis, so the rows zigzag. The row's own guide line moves to the matching side and is
 * hidden on the first row.
 */
using UnityEngine;

public class ButtonIndexManager : MonoBehaviour
{
    private int _index;
	[SerializeField]
	private bool _isRequireReverse;
    [SerializeField]
    private ButtonManager[] _buttons;
	[SerializeField]
	private Vector2[] _buttonPositions;
	[SerializeField]
	private Vector2[] _guideLinePositions;
	[SerializeField]
	private RectTransform _guideLine;
    
    public void setIndex(int index, int maxStage)
    {
        _index = index;

		// Only odd rows mirror. For example, index 3 with reverse required is mirrored and index 2
		// is not.
		bool isReverse = _isRequireReverse && (_index % 2 != 0);

		if( _guideLine != null )
		{
			if( isReverse )
			{
				// Abs makes the side depend only on isReverse, so calling this again on the same
				// row never toggles it.
				_guideLine.anchoredPosition = new Vector2(Mathf.Abs(_guideLine.anchoredPosition.x), _guideLine.anchoredPosition.y);
			}
			else
			{
				_guideLine.anchoredPosition = new Vector2(-Mathf.Abs(_guideLine.anchoredPosition.x), _guideLine.anchoredPosition.y);
			}

			if( _index == 0 )
			{
				_guideLine.gameObject.SetActive(false);
			}
			else
			{
				_guideLine.gameObject.SetActive(true);
			}
		}

        for (int i = 0; i < _buttons.Length; i++)
        {
            if (_buttons[i] == null)
            {
                continue;
            }

            // With 5 buttons, row 2 gets stages 11 to 15.
            _buttons[i].setButton((_index * _buttons.Length) + i + 1, maxStage);
			if( isReverse )
			{
				// Both position arrays are read at index i, so each needs at least as many entries
				// as _buttons.
				_buttons[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(-_buttonPositions[i].x, _buttonPositions[i].y);
				_buttons[i].setGuideLine(new Vector2(-_guideLinePositions[i].x, _guideLinePositions[i].y));
			}
			else
			{
				_buttons[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(_buttonPositions[i].x, _buttonPositions[i].y);
				_buttons[i].setGuideLine(new Vector2(_guideLinePositions[i].x, _guideLinePositions[i].y));
			}
        }
    }

	public int getButtonCount()
	{
		return _buttons.Length;
	}
}
