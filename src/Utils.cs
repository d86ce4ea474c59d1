using UnityEngine;
using System.Globalization;

/// <summary>
/// Number helpers for angles, easing and the amount labels.
/// </summary>
public static class Utils {

	/// <summary>
	/// Suffixes of the short form, one for each factor of 1000.
	/// </summary>
	private static readonly string[] NUMBER_UNITS = { "K", "M", "B", "T" };

	/// <summary>
	/// Wraps value into the range from min up to max, max excluded, by whole steps of the range's
	/// length. For angles (0, 360): -30 gives 330 and 370 gives 10.
	/// </summary>
	public static float CLAMP_NUM(float min, float max, float value) {
		float range = max - min;
		if (range <= 0f) {
			return min;
		}

		float result = ((value - min) % range + range) % range;
		return min + result;
	}

	/// <summary>
	/// Starts slow and speeds up; t is held to 0..1.
	/// </summary>
	public static float EaseIn(float t) {
		t = Mathf.Clamp01 (t);
		return t * t;
	}

	/// <summary>
	/// Starts fast and slows down; t is held to 0..1, so past the end it stays at 1.
	/// </summary>
	public static float EaseOut(float t) {
		t = Mathf.Clamp01 (t);
		return t * (2f - t);
	}

	/// <summary>
	/// 1234567 gives "1,234,567".
	/// </summary>
	public static string getCommaNum(int num) {
		return num.ToString ("#,0", CultureInfo.InvariantCulture);
	}

	public static string getNumberUnit(int num) {
		return getLongNumberUnit (num);
	}

	/// <summary>
	/// Short form with one suffix letter from 1000 up, one decimal at most and cut rather than
	/// rounded, so the label never shows more than there is: 1500 gives "1.5K", 1999 gives "1.9K",
	/// 2000000 gives "2M", 3000000000 gives "3B". Below 1000 the plain number.
	/// </summary>
	public static string getLongNumberUnit(long num) {
		decimal value = System.Math.Abs ((decimal)num);
		int unit = -1;

		while (value >= 1000m && unit < NUMBER_UNITS.Length - 1) {
			value /= 1000m;
			unit++;
		}

		if (unit < 0) {
			return num.ToString (CultureInfo.InvariantCulture);
		}

		value = System.Math.Floor (value * 10m) / 10m;

		string sign = num < 0 ? "-" : "";
		return string.Format ("{0}{1}{2}", sign, value.ToString ("0.#", CultureInfo.InvariantCulture), NUMBER_UNITS[unit]);
	}
}
