// Host part: the Android activity stand-in. It answers the plugin getters from settings and records
// (and writes) every message the game sends; sign-in, ads, billing and matchmaking get no answer
// unless a callback is typed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public class Activity : IAndroidActivity
{
	public const string ACTIVITY = "com.unity3d.player.UnityPlayerActivity";
	public const string PLUGINS = "com.velrovo.plugins.Plugins";
	public const string REWARD = "com.velrovo.plugins.Reward";

	public string national = Setting("BOWLING_NATIONAL", "us");
	public string language = Setting("BOWLING_LANGUAGE", "en");
	public string version = Setting("BOWLING_VERSION", "1.0.0");
	public string deviceId = Setting("BOWLING_DEVICE_ID", "0123456789abcdef");

	/// <summary>Every send call, in order.</summary>
	public readonly List<(MESSAGE type, object[] data)> sent = new List<(MESSAGE type, object[] data)>();

	/// <summary>Where each send is written as a line (null: nowhere).</summary>
	public TextWriter output;

	public Activity(TextWriter output = null)
	{
		this.output = output;
	}

	public object Call(AndroidCall kind, string className, string member, object[] args, Type returnType)
	{
		switch (member) {
			case "currentActivity":
				return ACTIVITY;
			case "Instance":
				return className == PLUGINS ? PLUGINS : null;
			case "GetNationalCode":
				return national;
			case "GetLanguageCode":
				return language;
			case "getVersionName":
				return version;
			case "getDeviceUuid":
				return deviceId;
			case "send":
				Send(args);
				break;
		}
		return null;
	}

	private void Send(object[] args)
	{
		MESSAGE type = (MESSAGE)(int)args[0];
		object[] data = new object[args.Length - 1];
		Array.Copy(args, 1, data, 0, data.Length);
		sent.Add((type, data));
		if (output != null) {
			output.WriteLine(Line(type, data));
		}
	}

	/// <summary>"send TYPE data…": strings as they are, byte arrays as comma-separated decimals.</summary>
	public static string Line(MESSAGE type, object[] data)
	{
		string line = "send " + type;
		foreach (object d in data) {
			line += " " + (d is byte[] ? string.Join(",", (byte[])d) : Convert.ToString(d, CultureInfo.InvariantCulture));
		}
		return line;
	}

	private static string Setting(string name, string fallback)
	{
		string value = Environment.GetEnvironmentVariable(name);
		return string.IsNullOrEmpty(value) ? fallback : value;
	}
}
