/*
 * Holds the text fields of one scoreboard frame: frame number, up to three roll marks and the
 * running frame score. Each setter writes straight to its field.
 */
using UnityEngine;
using UnityEngine.UI;

public class FrameScoreBox : MonoBehaviour {

	[SerializeField]
	Text _frame;
	[SerializeField]
	Text _score1;
	[SerializeField]
	Text _score2;
	[SerializeField]
	Text _score3;
	

	[SerializeField]
	Text _frameScore;

	/// <summary>
	/// The flag is stored here but never read or set by this class.
	/// </summary>
	public bool isFinish { get; set; }


	public void setFrameNumber( int number )
	{
		_frame.text = number.ToString();
	}
	
	public void setFrameScore( int score )
	{
		_frameScore.text = score.ToString();
	}

	public void setScore1( int score )
	{
		// The int overloads forward to the string overloads, so marks such as symbols and plain
		// numbers share one path.
		setScore1(score.ToString());
	}

	public void setScore1( string score )
	{
		_score1.text = score;
	}
	
	public void setScore2( int score )
	{
		setScore2(score.ToString());
	}

	public void setScore2( string score )
	{
		_score2.text = score;
	}
	
	public void setScore3( int score )
	{
		// _score3 is optional. Boxes without a third roll leave it unassigned, and both overloads
		// then do nothing.
		if( _score3 != null )
		{
			setScore3(score.ToString());
		}
	}

	public void setScore3( string score )
	{
		if( _score3 != null )
		{
			_score3.text = score;
		}
	}
}
