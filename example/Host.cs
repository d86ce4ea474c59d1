// Host part: plays the Unity player and the phone. It registers the scenes, runs the frame loop,
// runs typed commands (what a player and the device deliver) and prints what the screen shows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class Host
{
	public const float FRAME = 1f / 60f;
	public const float SETTLE = 0.1f;
	public const string USAGE = "commands: click <button> | drag <dx> <dy> [steps] | tilt <x> | back | background | wait <seconds> | fall <n> [n...] | gutter | pit | receive <data> | receiveInt <type|value> | receiveString <type|data> | receiveByteArray <type|b0|b1...> | gamestart <isMy|myBytes|enemyBytes> | screen | quit";

	public readonly Activity activity;

	private readonly TextWriter _output;
	// What a command prints (the activity's sends too), written out when the command ends.
	private readonly StringWriter _buffer = new StringWriter();
	private int _errorsShown;
	private bool _left;

	/// <summary>True once the game called Application.Quit (or the quit command was given).</summary>
	public bool quit { get { return Engine.quitRequested || _left; } }

	public Host(TextWriter output)
	{
		_output = output;
		Engine.Reset();
		activity = new Activity(_buffer);
		Engine.androidActivity = activity;
		Engine.RegisterScene("IntroScene", MainScenes.BuildIntro);
		Engine.RegisterScene(Def.SCENE_MAIN, MainScenes.BuildMain);
		Engine.RegisterScene(Def.SCENE_STAGE, MainScenes.BuildStage);
		Engine.RegisterScene(Def.SCENE_GAME, GameScenes.BuildGame);
		Engine.RegisterScene(Def.SCENE_BONUS, GameScenes.BuildBonus);
	}

	/// <summary>Loads IntroScene and runs frames until the main menu shows (10 s at most); prints the screen.</summary>
	public string Start()
	{
		Engine.LoadScene("IntroScene");
		for (int i = 0; i < 600 && !MainMenuShown(); i++) {
			Engine.Step(FRAME);
		}
		Engine.Run(SETTLE, FRAME);
		return Flush(true);
	}

	private static bool MainMenuShown()
	{
		GameObject menu = GameObject.Find(Def.UI_MAINMENU);
		return Engine.sceneName == Def.SCENE_MAIN && menu != null && menu.activeInHierarchy;
	}

	/// <summary>Runs one command, lets 0.1 s pass and prints the screen; returns what it printed.</summary>
	public string Command(string line)
	{
		line = line.Trim();
		string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		string verb = words.Length > 0 ? words[0] : "";
		string arg = line.Substring(verb.Length).Trim();
		if (verb == "quit") {
			_left = true;
			return Flush(false);
		}
		if (verb == "screen") {
			return Flush(true);
		}
		try {
			if (!Run(verb, words, arg)) {
				_buffer.WriteLine(USAGE);
				return Flush(false);
			}
		} catch (Exception e) {
			_buffer.WriteLine("error: " + e.GetType().Name + ": " + e.Message);
		}
		Engine.Run(SETTLE, FRAME);
		return Flush(true);
	}

	private bool Run(string verb, string[] words, string arg)
	{
		switch (verb) {
			case "click":
				if (words.Length != 2) {
					return false;
				}
				Click(words[1]);
				return true;
			case "drag":
				if (words.Length < 3 || words.Length > 4) {
					return false;
				}
				Drag(Number(words[1]), Number(words[2]), words.Length == 4 ? int.Parse(words[3]) : 5);
				return true;
			case "tilt":
				if (words.Length != 2) {
					return false;
				}
				Engine.SetAcceleration(new Vector3(Number(words[1]), 0f, 0f));
				return true;
			case "back":
				Engine.PressKey(KeyCode.Escape);
				return true;
			case "background":
				// The phone leaves the app and comes back.
				Engine.Broadcast("OnApplicationPause", true);
				Engine.Broadcast("OnApplicationPause", false);
				return true;
			case "wait":
				if (words.Length != 2) {
					return false;
				}
				Engine.Run(Number(words[1]), FRAME);
				return true;
			case "fall":
				if (words.Length < 2) {
					return false;
				}
				Say(Outcome.Fall(words.Skip(1).Select(int.Parse).ToArray()));
				return true;
			case "gutter":
				Say(Outcome.Gutter());
				return true;
			case "pit":
				Say(Outcome.Pit());
				return true;
		}
		if (arg == "") {
			return false;
		}
		switch (verb) {
			case "receive":
				Adapter.Instance.receive(Typed(arg));
				return true;
			case "receiveInt":
				Adapter.Instance.receiveInt(Typed(arg));
				return true;
			case "receiveString":
				Adapter.Instance.receiveString(Typed(arg));
				return true;
			case "receiveByteArray":
				Adapter.Instance.receiveByteArray(Typed(arg));
				return true;
			case "gamestart":
				Adapter.Instance.gamestart(arg);
				return true;
		}
		return false;
	}

	private static float Number(string text)
	{
		return float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
	}

	private void Say(string message)
	{
		if (message != null) {
			_buffer.WriteLine(message);
		}
	}

	/// <summary>A MESSAGE name in the type's place becomes its number.</summary>
	private static string Typed(string data)
	{
		int bar = data.IndexOf('|');
		string type = bar < 0 ? data : data.Substring(0, bar);
		MESSAGE message;
		if (type != "" && !char.IsDigit(type[0]) && Enum.TryParse(type, out message)) {
			return ((int)message).ToString() + (bar < 0 ? "" : data.Substring(bar));
		}
		return data;
	}

	// ---- click ----

	private void Click(string name)
	{
		List<UIScreen> popups = OpenPopups();
		List<Transform> places = new List<Transform>();
		if (popups.Count > 0) {
			places.Add(popups[popups.Count - 1].transform);
		}
		places.AddRange(OpenScreens().Select(s => s.transform));
		places.Add(null);

		foreach (Transform place in places) {
			Button button = ActiveButtons(place).FirstOrDefault(b => b.gameObject.name == name);
			if (button != null) {
				if (!button.enabled || !button.interactable) {
					_buffer.WriteLine("button " + name + " is not interactable");
				} else {
					button.onClick.Invoke();
				}
				return;
			}
		}
		_buffer.WriteLine("no button " + name + " on screen");
	}

	/// <summary>Active buttons under place (null: the whole scene).</summary>
	private static IEnumerable<Button> ActiveButtons(Transform place)
	{
		IEnumerable<Button> all = place == null ? Resources.FindObjectsOfTypeAll<Button>() : place.GetComponentsInChildren<Button>(true);
		return all.Where(b => b != null && b.gameObject.activeInHierarchy);
	}

	// ---- drag ----

	/// <summary>A one-finger drag from the screen centre: Began, steps of Moved, Ended; a frame each.</summary>
	private static void Drag(float dx, float dy, int steps)
	{
		steps = Math.Max(1, steps);
		Vector2 position = new Vector2(Screen.width / 2f, Screen.height / 2f);
		Vector2 step = new Vector2(dx * Screen.width / steps, dy * Screen.height / steps);
		Touch(TouchPhase.Began, position, Vector2.zero);
		for (int i = 0; i < steps; i++) {
			position += step;
			Touch(TouchPhase.Moved, position, step);
		}
		Touch(TouchPhase.Ended, position, Vector2.zero);
	}

	private static void Touch(TouchPhase phase, Vector2 position, Vector2 delta)
	{
		Touch touch = new Touch();
		touch.fingerId = 0;
		touch.phase = phase;
		touch.position = position;
		touch.deltaPosition = delta;
		Engine.SetTouches(touch);
		Engine.Step(FRAME);
	}

	// ---- screen ----

	/// <summary>The active popups, in the order UIManager opened them (the top one last).</summary>
	private static List<UIScreen> OpenPopups()
	{
		List<UIScreen> stack = new List<UIScreen>();
		foreach (object entry in Build.Get<IList>(UIManager.Instance, "_popups")) {
			stack.Add(Build.Get<UIScreen>(entry, "_popup"));
		}
		return Screens(true).OrderBy(s => stack.IndexOf(s)).ToList();
	}

	private static List<UIScreen> OpenScreens()
	{
		return Screens(false).ToList();
	}

	private static IEnumerable<UIScreen> Screens(bool popups)
	{
		return Resources.FindObjectsOfTypeAll<UIScreen>()
			.Where(s => s != null && s.gameObject.activeInHierarchy && Build.Get<bool>(s, "_isPopup") == popups);
	}

	/// <summary>The scene, the open screen and popups with their texts and active buttons.</summary>
	public string ScreenText()
	{
		StringBuilder text = new StringBuilder();
		text.AppendLine("scene: " + Engine.sceneName);
		foreach (UIScreen screen in OpenScreens()) {
			Describe(text, "screen: ", screen.transform);
		}
		foreach (UIScreen popup in OpenPopups()) {
			Describe(text, "popup: ", popup.transform);
		}
		List<string> others = ActiveButtons(null).Where(b => b.GetComponentInParent<UIScreen>() == null).Select(Label).ToList();
		if (others.Count > 0) {
			text.AppendLine("buttons: " + string.Join(" ", others));
		}
		return text.ToString();
	}

	private static void Describe(StringBuilder text, string kind, Transform root)
	{
		text.AppendLine(kind + root.gameObject.name);
		List<string> buttons = new List<string>();
		Walk(root, root, text, buttons);
		if (buttons.Count > 0) {
			text.AppendLine("  buttons: " + string.Join(" ", buttons));
		}
	}

	// Texts and buttons under an open screen, leaving out screens nested in it (listed themselves).
	private static void Walk(Transform t, Transform root, StringBuilder text, List<string> buttons)
	{
		if (!t.gameObject.activeInHierarchy || (t != root && t.GetComponent<UIScreen>() != null)) {
			return;
		}
		foreach (Text label in t.gameObject.GetComponents<Text>()) {
			if (label.enabled && !string.IsNullOrEmpty(label.text)) {
				string name = (t.parent != null && t != root && t.parent != root ? t.parent.gameObject.name + "/" : "") + t.gameObject.name;
				text.AppendLine("  " + name + ": " + label.text.Replace("\n", "\\n"));
			}
		}
		Button button = t.GetComponent<Button>();
		if (button != null) {
			buttons.Add(Label(button));
		}
		for (int i = 0; i < t.childCount; i++) {
			Walk(t.GetChild(i), root, text, buttons);
		}
	}

	private static string Label(Button button)
	{
		return button.gameObject.name + (button.enabled && button.interactable ? "" : "(off)");
	}

	/// <summary>Writes out what the command printed, the new errors and (if asked) the screen.</summary>
	private string Flush(bool screen)
	{
		for (; _errorsShown < Engine.errors.Count; _errorsShown++) {
			string error = Engine.errors[_errorsShown];
			error = error.StartsWith("Error: ") ? error.Substring(7) : error;
			int end = error.IndexOf('\n');
			_buffer.WriteLine("error: " + (end < 0 ? error : error.Substring(0, end).TrimEnd()));
		}
		if (screen) {
			_buffer.Write(ScreenText());
		}
		string printed = _buffer.ToString();
		_buffer.GetStringBuilder().Clear();
		_output.Write(printed);
		_output.Flush();
		return printed;
	}
}
