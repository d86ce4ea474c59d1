// Stand-in for the Google Analytics SDK (GoogleAnalyticsV4), which cannot be had here.
// Only what the game calls: getInstance() and LogScreen(name). No data leaves the machine;
// the screens logged are kept in order so the host can tell what the game reported.
using System.Collections.Generic;

public class GoogleAnalyticsV4
{
	private static GoogleAnalyticsV4 _instance = null;

	public readonly List<string> loggedScreens = new List<string>();

	public static GoogleAnalyticsV4 getInstance()
	{
		if (_instance == null) {
			_instance = new GoogleAnalyticsV4();
		}
		return _instance;
	}

	public void LogScreen(string title)
	{
		loggedScreens.Add(title);
	}
}
