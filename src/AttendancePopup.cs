/*
 * Each time the popup is enabled, it stores today's day number as the attendance day and adds one
 * diamond.
 */
using UnityEngine;
using UnityEngine.UI;

public class AttendancePopup : UIScreen
{
	void OnEnable()
	{
		System.DateTime today = System.DateTime.Today;
		// Year*365 + DayOfYear gives a number that rises with each calendar day.
		int dayOfNow = today.Year * 365 + today.DayOfYear;

		PlayerInfo.Instance.attendanceDay = dayOfNow;
		++PlayerInfo.Instance.Diamond;
	}
}
