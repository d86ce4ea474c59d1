/*
 * Scrolls a vertical list of stage rows by dragging and by inertia, reusing a fixed set of row
 * objects. While dragging, the content moves by each drag delta. After release, Update keeps
 * applying the last delta and shrinks it by 2% each frame. Each frame the y position is folded
 * into a row index within 0.._maxIndex plus an offset smaller than one row. When the index
 * changes, every ButtonIndexManager is re-indexed so that the same rows show different stages.
 * Overshoot at either end springs back at a fixed speed or is clamped. _isReverse flips the sign
 * convention. setScroll supplies _maxIndex and _maxStage.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ScrollController : MonoBehaviour,
IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    [SerializeField]
    private bool _isReverse;

	[SerializeField]
	private bool _isSpring = true;

	[SerializeField]
	private float _springValue = 50.0f;

    [SerializeField]
    private RectTransform _viewPort;

    [SerializeField]
    private int _index;

    [SerializeField]
    private ButtonIndexManager[] _indexManager;

    private int _applyIndex;
    private RectTransform _rectTransform;
	private float _deltaValue;
	private bool _isDrag;
	private float _rowHeight;
	private int _maxIndex;
    private int _maxStage;

	private bool _isSpringBackZero;
	private bool _isSpringBackMax;

    private RectTransform rectTransform
    {
        get
        {
            if (_rectTransform == null)
            {
                _rectTransform = GetComponent<RectTransform>();
            }

            return _rectTransform;
        }
    }

	public void Awake()
	{
		// The index arithmetic uses this one height for every row.
		_rowHeight = _indexManager[0].GetComponent<RectTransform>().rect.height;
	}

	void OnDisable()
	{
		// Drops leftover momentum so that a fling does not resume when the object is enabled
		// again.
		_deltaValue = 0.0f;
	}
	
	public void OnPointerClick(PointerEventData eventData)
	{
		
	}
	
	public void OnPointerDown(PointerEventData eventData)
	{
		_isDrag = true;
		_deltaValue = 0.0f;
	}
	
	public void OnPointerUp(PointerEventData eventData)
	{
		_isDrag = false;
	}
	
	public void OnDrag(PointerEventData eventData)
	{
		rectTransform.anchoredPosition = rectTransform.anchoredPosition + new Vector2(0.0f, eventData.delta.y);
		_deltaValue = eventData.delta.y;
	}

	void Update()
	{
		// A press or release of mouse button 0 anywhere also starts or stops drag state, alongside
		// the pointer handlers.
		if(Input.GetMouseButtonDown(0))
		{
			_isDrag = true;
			_deltaValue = 0.0f;
		}
		else if(Input.GetMouseButtonUp(0))
		{
			_isDrag = false;
		}

		if(!_isDrag)
		{
			// Inertia: a last delta of 10 moves 10, then 9.8, then 9.604 units on the following
			// frames.
			rectTransform.anchoredPosition = rectTransform.anchoredPosition + new Vector2(0.0f, _deltaValue);
			_deltaValue *= 0.98f;
		}

		// The spring stops once the content crosses back past the rest position. The position is
		// then snapped exactly to that position and the velocity is cleared.
		if(_isSpringBackZero)
		{
			if(_isReverse)
			{
				if(rectTransform.anchoredPosition.y <= 0.0f)
				{
					_isSpringBackZero = false;

					_deltaValue = 0.0f;
					rectTransform.anchoredPosition = Vector2.zero;
				}
			}
			else
			{
				if(rectTransform.anchoredPosition.y >= 0.0f)
				{
					_isSpringBackZero = false;

					_deltaValue = 0.0f;
					rectTransform.anchoredPosition = Vector2.zero;
				}
			}
		}

		if(_isSpringBackMax)
		{
			if(_isReverse)
			{
				if(rectTransform.anchoredPosition.y >= (_viewPort.rect.height - rectTransform.rect.height))
				{
					_isSpringBackMax = false;

					_deltaValue = 0.0f;
					rectTransform.anchoredPosition = new Vector2(0.0f, _viewPort.rect.height - rectTransform.rect.height);
				}
			}
			else
			{
				if(rectTransform.anchoredPosition.y <= (rectTransform.rect.height - _viewPort.rect.height))
				{
					_isSpringBackMax = false;

					_deltaValue = 0.0f;
					rectTransform.anchoredPosition = new Vector2(0.0f, rectTransform.rect.height - _viewPort.rect.height);
				}
			}
		}

		// Each loop step moves yPos by one row and the index by one. For example, when not
		// reversed, y 250 with row height 100 from index 0 ends at index 2 with yPos 50. The
		// content is later set back to that offset, so its position stays within about one row.
		float yPos = rectTransform.anchoredPosition.y;
		if(_isReverse)
		{
			while(_index > 0 && yPos > 0.0f)
			{
				yPos -= _rowHeight;
				_index--;
			}
			
			while(_index < _maxIndex && yPos < -_rowHeight)
			{
				yPos += _rowHeight;
				_index++;
			}
		}
		else
		{
			while(_index > 0 && yPos < 0.0f)
			{
				yPos += _rowHeight;
				_index--;
			}
			
			while(_index < _maxIndex && yPos > _rowHeight)
			{
				yPos -= _rowHeight;
				_index++;
			}
		}

		if(_index <= 0)
		{
			_index = 0;
		}

		if(_index >= _maxIndex)
		{
			_index = _maxIndex;
		}

		// Past the start: with spring on, a fixed velocity pushes the content back and the flag
		// above ends the spring. With spring off, the position is clamped.
		if(_isReverse)
		{
			if(yPos > 0.0f)
			{
				if(_isSpring)
				{
					_isSpringBackZero = true;
					_deltaValue = -_springValue;
				}
				else
				{
					yPos = 0.0f;
				}
			}
		}
		else
		{
			if(yPos < 0.0f)
			{
				if(_isSpring)
				{
					_isSpringBackZero = true;
					_deltaValue = _springValue;
				}
				else
				{
					yPos = 0.0f;
				}
			}
		}

		// A far limit exists only when the content is taller than the viewport. Otherwise any
		// movement past zero in the scroll direction is clamped.
		if(_viewPort.rect.height < rectTransform.rect.height)
		{
			if(_isReverse)
			{
				if(yPos < (_viewPort.rect.height - rectTransform.rect.height))
				{
					if(_isSpring)
					{
						_isSpringBackMax = true;
						_deltaValue = _springValue;
					}
					else
					{
						yPos = _viewPort.rect.height - rectTransform.rect.height;
					}
				}
			}
			else
			{
				if(yPos > (rectTransform.rect.height - _viewPort.rect.height))
				{
					if(_isSpring)
					{
						_isSpringBackMax = true;
						_deltaValue = -_springValue;
					}
					else
					{
						yPos = rectTransform.rect.height - _viewPort.rect.height;
					}
				}
			}
		}
		else
		{
			if(_isReverse)
			{
				if(yPos < 0.0f)
				{
					yPos = 0.0f;
				}
			}
			else
			{
				if(yPos > 0.0f)
				{
					yPos = 0.0f;
				}
			}
		}

		rectTransform.anchoredPosition = new Vector2(0.0f, yPos);

		// Rows are re-indexed only when the index changes. Row i shows index + i.
		if (_index != _applyIndex)
        {
            for ( int i = 0; i < _indexManager.Length; ++i )
            {
                _indexManager[i].setIndex ( _index + i, _maxStage );
            }

            _applyIndex = _index;
        }
    }

	public void setScroll( int maxStage, int buttonsPerRow )
	{
        // Ceiling division. With 100 stages at 3 per row, 33.33 + 0.999 truncates to 34 rows.
        int totalRows = (int)((float)maxStage / (float)buttonsPerRow + 0.999f);
		// _maxIndex is the highest index the first visible row may take, which puts the last row
		// in the last visible slot.
		_maxIndex = totalRows - _indexManager.Length;

		_maxStage = maxStage;
		// Starts one row before the row that holds clearLevel. clearLevel 12 with 5 buttons per
		// row gives index 1.
		_index = PlayerInfo.Instance.clearLevel / _indexManager[0].getButtonCount() - 1;

		if( _index < 0 )
		{
			_index = 0;
		}

		// If that start passes _maxIndex, the index is pinned and the extra rows become a pixel
		// offset, clamped to the scrollable range.
		if( _index > _maxIndex )
		{
			float yPosition = _index - _maxIndex;

			if( _isReverse )
			{
				yPosition = -(yPosition * _indexManager[0].GetComponent<RectTransform>().rect.height);

				if (yPosition < (_viewPort.rect.height - rectTransform.rect.height))
				{
					yPosition = (_viewPort.rect.height - rectTransform.rect.height);
				}
			}
			else
			{
				yPosition = yPosition * _indexManager[0].GetComponent<RectTransform>().rect.height;

				if (yPosition > (rectTransform.rect.height - _viewPort.rect.height))
				{
					yPosition = (rectTransform.rect.height - _viewPort.rect.height);
				}
			}

            rectTransform.anchoredPosition = new Vector2(0.0f, yPosition);
			_index = _maxIndex;
		}
		else
		{
            rectTransform.anchoredPosition = Vector2.zero;
        }

        // Re-indexes every row now and records _applyIndex, so Update does not repeat the work.
        init();
	}

    private void init()
    {
        for (int i = 0; i < _indexManager.Length; ++i)
        {
            _indexManager[i].setIndex(_index+i, _maxStage);
        }

        _applyIndex = _index;
    }
}
