/*
 * Draws a bowling score sheet as a row of frame boxes inside a scrollable content rect. reset
 * rebuilds one box per Game.Instance.defaultMaxFrame, optionally laid out right to left, and
 * addFrameBox appends an extra wide box at the end; both advance _positionX, the running content
 * width. setScore walks a list of throws, writes marks into the boxes picked by each throw's frame
 * and returns the running total plus a bonus. setVisibleFrame scrolls the content so a given frame
 * and the next two fit in view. reset must run before setScore indexes the boxes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScoreBoardManager : MonoBehaviour
{
	[SerializeField] private GameObject _frameBox_1;
	[SerializeField] private GameObject _frameBox_2;

	[SerializeField] private GameObject _frameBoxLast_1;
	[SerializeField] private GameObject _frameBoxLast_2;

	/// <summary>
	/// Holds the boxes in frame order; setScore indexes this list by Score.frame, so it must hold a
	/// box for every frame that appears.
	/// </summary>
	private List<FrameScoreBox> _frameBoxList = new List<FrameScoreBox>();
	[SerializeField] private RectTransform _content;
	[SerializeField] private RectTransform _viewPort;
	[SerializeField] private bool _isReverse;

	/// <summary>
	/// Zeroed in reset(), which lays the boxes out again from the start.
	/// </summary>
	private float _positionX = 0;

	[SerializeField] private Text _totalScoreLabel;

	/// <summary>
	/// Its parity picks which of the two last-box prefabs addFrameBox uses next.
	/// </summary>
	private int _createdFrameCount = 0; //실제로 생성된 프레임의 카운트

	/// <summary>
	/// Widths in content units: every frame but the last uses the small box, while the last box and
	/// any added box use the big one.
	/// </summary>
	private const int SMALL_BOX_SIZE = 78;
	private const int BIG_BOX_SIZE = 91;

	public void reset()
	{
		//기존 박스 제거
		for (int i = 0; i < _frameBoxList.Count; i++)
		{
			// Destroy removes the objects at the end of the frame, but the list is cleared right
			// away so nothing refers to them.
			Destroy(_frameBoxList[i].gameObject);
		}
		_frameBoxList.Clear();
		_positionX = 0;

		//설정된 프레임으로 New Create
		for (int i = 0; i < Game.Instance.defaultMaxFrame; i++)
		{
			if (i < Game.Instance.defaultMaxFrame - 1)
			{
				GameObject frameBox = null;
				if (i % 2 == 0)
				{
					frameBox = Instantiate(_frameBox_1);
				}
				else
				{
					frameBox = Instantiate(_frameBox_2);
				}

				frameBox.transform.SetParent(_content.transform);

				if (_isReverse)
				{
					frameBox.transform.localPosition = new Vector3(-_positionX, 0, 0);
				}
				else
				{
					frameBox.transform.localPosition = new Vector3(_positionX, 0, 0);
				}

				frameBox.GetComponent<FrameScoreBox>().setFrameNumber(i + 1);

				frameBox.GetComponent<RectTransform>().localScale = Vector3.one;
				_frameBoxList.Add(frameBox.GetComponent<FrameScoreBox>());
				// With defaultMaxFrame 10, the width ends at 9 * 78 + 91 = 793.
				_positionX += SMALL_BOX_SIZE;
			}
			else
			{
				GameObject frameBox = null;
				if (i % 2 == 0)
				{
					frameBox = Instantiate(_frameBoxLast_1);
				}
				else
				{
					frameBox = Instantiate(_frameBoxLast_2);
				}
				frameBox.transform.SetParent(_content.transform);

				if (_isReverse)
				{
					frameBox.transform.localPosition = new Vector3(-_positionX, 0, 0);
				}
				else
				{
					frameBox.transform.localPosition = new Vector3(_positionX, 0, 0);
				}

				frameBox.GetComponent<FrameScoreBox>().setFrameNumber(i + 1);

				frameBox.GetComponent<RectTransform>().localScale = Vector3.one;
				_frameBoxList.Add(frameBox.GetComponent<FrameScoreBox>());
				_positionX += BIG_BOX_SIZE;
			}
		}

		_createdFrameCount = Game.Instance.defaultMaxFrame;
		_content.sizeDelta = new Vector2(_positionX, 0);


		//우에서 좌측으로 진행하는 경우라면
		if (_isReverse)
		{
			float viewPortWidth = GetComponent<RectTransform>().rect.width;
			// Shifts the content so its right end meets the viewport's right edge; for example, a
			// width of 793 in a 600 view gives x = -193.
			_content.localPosition = new Vector3(-_positionX + viewPortWidth, 0, 0);

			float tmpPositionX = 0;
			for (int i = 0; i < _frameBoxList.Count; i++)
			{
				if (i < Game.Instance.defaultMaxFrame - 1)
				{
					tmpPositionX += SMALL_BOX_SIZE;
					// Boxes are placed again from the right end: frame 1 at 793 - 78 = 715 and the
					// last frame at 0, so the row reads right to left.
					_frameBoxList[i].transform.localPosition = new Vector3(_positionX - tmpPositionX, 0, 0);
				}
				else
				{
					tmpPositionX += BIG_BOX_SIZE;
					_frameBoxList[i].transform.localPosition = new Vector3(_positionX - tmpPositionX, 0, 0);
				}
			}

			if(viewPortWidth > _content.sizeDelta.x)
			{
				// When the whole row is narrower than the view, the viewport's left edge is pulled
				// in by the gap.
				_viewPort.offsetMin = new Vector2(viewPortWidth - _content.sizeDelta.x, 0);
			}
		}

		_totalScoreLabel.text = "0";
	}

	public int setScore(List<Score> score, int bonusScore)
	{
		int totalScore = 0;

		for (int i = 0; i < score.Count; i++)
		{
			if (score[i].round == 0)
			{
				//first score
				if(score[i].pinCount == 10)
				    _frameBoxList[score[i].frame].setScore1("X");
                else
                    _frameBoxList[score[i].frame].setScore1(score[i].pinCount);

				//frame score
				if (score[i].pinCount == 10)
				{
					//strike
					for (int j = i; j < score.Count && j <= i + 2; j++)
					{
						// A strike adds its own pins and the next two throws; for example, throws
						// 10, 3, 4 give 17 for this frame, and the 3, 4 frame then adds 7 for 24.
						totalScore += score[j].pinCount;
					}

					// The frame score is written only when both bonus throws exist, though
					// totalScore already includes the ones known so far.
					if (i + 2 < score.Count)
					{
						_frameBoxList[score[i].frame].setFrameScore(totalScore);
					}
				}
				else if (i + 1 < score.Count)
				{
					// A spare adds the next single throw on top of its own two.
					if (score[i].pinCount + score[i + 1].pinCount == 10)
					{
						//spare
						for (int j = i; j < score.Count && j <= i + 2; j++)
						{
							totalScore += score[j].pinCount;
						}

						if (i + 2 < score.Count)
						{
							_frameBoxList[score[i].frame].setFrameScore(totalScore);
						}
					}
					else
					{
						//open frame
						for (int j = i; j < score.Count && j <= i + 1; j++)
						{
							totalScore += score[j].pinCount;
						}

						// An open frame always shows its score.
						_frameBoxList[score[i].frame].setFrameScore(totalScore);
					}
				}
				else
				{
					// A lone first throw counts toward the running total but writes no frame score
					// yet.
					totalScore += score[i].pinCount;
				}
			}
			else if (score[i].round == 1)
			{
				//second roud
				if (score[i - 1].pinCount == 10 && score[i].pinCount == 10)
				{
					// A 10 after a 10 is a second strike, while a 10-pin sum after a smaller first
					// throw is a spare.
					_frameBoxList[score[i].frame].setScore2("X");
				}
				else if (score[i - 1].pinCount != 10 && (score[i - 1].pinCount + score[i].pinCount == 10))
				{
					_frameBoxList[score[i].frame].setScore2("/");
				}
				else
				{
					_frameBoxList[score[i].frame].setScore2(score[i].pinCount);
				}
			}
			else
			{
				//third round
				bool isFullRack = (score[i - 1].pinCount == 10 || (score[i - 1].pinCount + score[i - 2].pinCount == 10 && score[i - 1].pinCount > 0));

				// isFullRack means the pins were reset before this throw, after either a strike or
				// a spare; the > 0 test keeps 10 then 0 from counting as a spare. For example, 7,
				// 3, 10 shows X and 10, 0, 10 shows /.
				if (isFullRack && score[i].pinCount == 10)
				{
					_frameBoxList[score[i].frame].setScore3("X");
				}
				else if (!isFullRack && (score[i - 1].pinCount + score[i].pinCount == 10))
				{
					_frameBoxList[score[i].frame].setScore3("/");
				}
				else
				{
					_frameBoxList[score[i].frame].setScore3(score[i].pinCount);
				}
			}
		}

		//설정점수 있는 경우 총 합계 점수 갱신
		if (bonusScore > 0)
		{
			// The bonus is shown smaller after the total; for example, 120 and 30 show
			// 120<size=20>+30</size>, and the method returns 150.
			_totalScoreLabel.text = string.Format("{0}<size=20>+{1}</size>", totalScore, bonusScore);
		}
		else {
			_totalScoreLabel.text = totalScore.ToString();
		}

		return totalScore + bonusScore;
	}

	/// <summary>
	/// Appends one wide box at the current end of the row, picking a last-box prefab by the count's
	/// parity, then grows the content and scrolls it so the new end is in view.
	/// </summary>
	public void addFrameBox()
	{
		GameObject frameBox = null;
		if (_createdFrameCount % 2 == 0)
		{
			frameBox = Instantiate(_frameBoxLast_1);
		}
		else
		{
			frameBox = Instantiate(_frameBoxLast_2);
		}
		frameBox.transform.SetParent(_content.transform);
		frameBox.transform.localPosition = new Vector3(_positionX, 0, 0);

		frameBox.GetComponent<FrameScoreBox>().setFrameNumber(_createdFrameCount + 1);

		frameBox.GetComponent<RectTransform>().localScale = Vector3.one;
		_frameBoxList.Add(frameBox.GetComponent<FrameScoreBox>());
		_positionX += BIG_BOX_SIZE;

		_createdFrameCount++;
		_content.sizeDelta = new Vector2(_positionX, 0);

		float viewPortWidth = GetComponent<RectTransform>().rect.width;
		if (_positionX > viewPortWidth)
		{
			// For example, a width of 884 in a 600 view shifts the content to x = -284.
			_content.localPosition = new Vector3(-(_positionX - viewPortWidth), 0, 0);
		}
	}


	/// <summary>
	/// Scrolls so the boxes up to frame + 2, capped at currentMaxFrame, end at the viewport's right
	/// edge.
	/// </summary>
	public void setVisibleFrame(int frame)
	{
		float viewPortWidth = GetComponent<RectTransform>().rect.width;
		int endFrame = frame + 2;
		if (endFrame > Game.Instance.currentMaxFrame)
			endFrame = Game.Instance.currentMaxFrame;

		float resultX = viewPortWidth;
		// Subtracts each box width in turn; for example, a 400-wide view and frame 4 give endFrame
		// 6 and 400 - 6 * 78 = -68.
		for (int i = 0; i < endFrame; i++)
		{
			if (i < Game.Instance.defaultMaxFrame - 1)
			{
				resultX -= SMALL_BOX_SIZE;
			}
			else {
				resultX -= BIG_BOX_SIZE;
			}
		}

		// Kept at zero or below, so the row never slides right of its start.
		if (resultX > 0)
			resultX = 0;


		if(_isReverse)
		{
			// Mirrors the offset for the right-to-left layout.
			resultX = -_positionX + viewPortWidth - resultX;
		}

		// The position is written only when it changes.
		if (resultX != _content.anchoredPosition.x)
		{
			_content.anchoredPosition = new Vector2(resultX, 0);
		}
    }
}
