// Test helper: each test plays the game through a fresh host (engine, scenes, activity stand-in),
// with a save folder of its own, as a player and the device would.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play : IDisposable
{
	protected readonly string saves = Path.Combine(Path.GetTempPath(), "bowling-tests", Guid.NewGuid().ToString("N"));
	protected Host host;

	protected Play()
	{
		Directory.CreateDirectory(saves);
		NewHost();
	}

	/// <summary>A new run of the program over the same save folder (the engine is reset).</summary>
	protected void NewHost()
	{
		host = new Host(TextWriter.Null);
		Engine.persistentDataPath = saves;
		SoundManager.SetMute(false);
		GdprManager.Instance.isGDPROptionBtnOn = false;
		MoreManager.Instance.moreViewOk = false;
	}

	/// <summary>Runs the commands; returns what the last one printed.</summary>
	protected string Do(params string[] commands)
	{
		string output = "";
		foreach (string command in commands) {
			output = host.Command(command);
		}
		return output;
	}

	/// <summary>The number of the one pin the bonus pin item marked.</summary>
	protected static int BonusPin()
	{
		Pin pin = Assert.Single(Resources.FindObjectsOfTypeAll<Pin>(), p => p.transform.Find("BonusMark").gameObject.activeSelf);
		return int.Parse(pin.name.Substring(3));
	}

	/// <summary>The messages sent to the activity so far, as the host prints them.</summary>
	protected string[] Sent()
	{
		return host.activity.sent.Select(s => Activity.Line(s.type, s.data)).ToArray();
	}

	public void Dispose()
	{
		try {
			Directory.Delete(saves, true);
		} catch (IOException) {
		}
	}
}
