// Stand-in for the Unity engine, written for this project (no physics engine, no renderer).
// Time, Input, Screen, Resources, Application, Debug and the Android bridge. Time is the host's
// clock: it moves only by Engine.Step (realtimeSinceStartup is the sum of unscaled frame times).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine {

	public static class Time {
		internal static double _time;
		internal static double _realtime;
		private static float _deltaTime;
		private static float _savedDeltaTime;
		private static float _timeScale = 1f;

		public static float deltaTime { get { return _deltaTime; } }

		public static float unscaledDeltaTime { get; private set; }

		public static float time { get { return (float)_time; } }

		public static float realtimeSinceStartup { get { return (float)_realtime; } }

		public static float fixedDeltaTime { get; set; } = 0.02f;

		public static int frameCount { get; private set; }

		public static float timeScale { get { return _timeScale; } set { _timeScale = value < 0f ? 0f : value; } }

		internal static void Advance(float dt) {
			frameCount++;
			unscaledDeltaTime = dt;
			_deltaTime = dt * _timeScale;
			_time += _deltaTime;
			_realtime += dt;
		}

		// Inside FixedUpdate, deltaTime is fixedDeltaTime, as in Unity.
		internal static void BeginFixed() {
			_savedDeltaTime = _deltaTime;
			_deltaTime = fixedDeltaTime;
		}

		internal static void EndFixed() {
			_deltaTime = _savedDeltaTime;
		}

		internal static void Reset() {
			_time = _realtime = 0;
			_deltaTime = 0f;
			unscaledDeltaTime = 0f;
			fixedDeltaTime = 0.02f;
			frameCount = 0;
			_timeScale = 1f;
		}
	}

	public enum TouchPhase {
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4,
	}

	public struct Touch {
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode {
		None = 0,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
	}

	// What the host set for the frame (Engine.SetTouches, SetMousePosition, SetMouseButton,
	// PressKey, SetAcceleration).
	public static class Input {
		internal static Touch[] _touches = new Touch[0];
		internal static Vector3 _mousePosition;
		internal static Vector3 _acceleration = new Vector3(0f, 0f, -1f);
		internal static readonly HashSet<KeyCode> _keysDown = new HashSet<KeyCode>();
		private static readonly bool[] _held = new bool[3];
		private static readonly bool[] _down = new bool[3];
		private static readonly bool[] _up = new bool[3];

		public static int touchCount { get { return _touches.Length; } }

		public static Touch[] touches { get { return (Touch[])_touches.Clone(); } }

		public static Touch GetTouch(int index) {
			return _touches[index];
		}

		public static Vector3 mousePosition { get { return _mousePosition; } }

		public static Vector3 acceleration { get { return _acceleration; } }

		public static bool GetMouseButton(int button) {
			return _held[button];
		}

		public static bool GetMouseButtonDown(int button) {
			return _down[button];
		}

		public static bool GetMouseButtonUp(int button) {
			return _up[button];
		}

		public static bool GetKeyDown(KeyCode key) {
			return _keysDown.Contains(key);
		}

		internal static void SetMouseButton(int button, bool down) {
			if (_held[button] != down) {
				_held[button] = down;
				if (down) {
					_down[button] = true;
				} else {
					_up[button] = true;
				}
			}
		}

		internal static void EndFrame() {
			_touches = new Touch[0];
			_keysDown.Clear();
			Array.Clear(_down, 0, 3);
			Array.Clear(_up, 0, 3);
		}

		internal static void Reset() {
			EndFrame();
			Array.Clear(_held, 0, 3);
			_mousePosition = Vector3.zero;
			_acceleration = new Vector3(0f, 0f, -1f);
		}
	}

	public static class Screen {
		public static int width { get; private set; } = 720;
		public static int height { get; private set; } = 1280;

		public static void SetResolution(int width, int height, bool fullscreen) {
			Screen.width = width;
			Screen.height = height;
		}
	}

	// Text assets are read from the folder Resources beside the program; art is missing, so a
	// Sprite, Texture, AudioClip or Material asked for is a blank one (named after the path).
	public static class Resources {
		private static readonly Dictionary<string, TextAsset> _loaded = new Dictionary<string, TextAsset>();

		public static Object Load(string path) {
			return LoadText(path);
		}

		public static T Load<T>(string path) where T : Object {
			return (T)Load(path, typeof(T));
		}

		public static Object Load(string path, Type type) {
			if (type.IsAssignableFrom(typeof(TextAsset))) {
				return LoadText(path);
			}
			if (type == typeof(Sprite) || type == typeof(Texture) || type == typeof(AudioClip) || type == typeof(Material)) {
				Object blank = (Object)Activator.CreateInstance(type, true);
				blank.name = Path.GetFileName(path);
				return blank;
			}
			return null;
		}

		// Objects of the type in the scene and kept ones, inactive ones too.
		public static T[] FindObjectsOfTypeAll<T>() where T : Object {
			List<T> found = new List<T>();
			foreach (Object o in Engine.FindAll(typeof(T), true)) {
				found.Add((T)o);
			}
			return found.ToArray();
		}

		// A file of any extension whose path without extension is the path asked for.
		private static TextAsset LoadText(string path) {
			TextAsset asset;
			if (_loaded.TryGetValue(path, out asset)) {
				return asset;
			}
			string full = Path.Combine(AppContext.BaseDirectory, "Resources", path.Replace('/', Path.DirectorySeparatorChar));
			string folder = Path.GetDirectoryName(full);
			if (!Directory.Exists(folder)) {
				return null;
			}
			List<string> files = new List<string>(Directory.GetFiles(folder));
			files.Sort(StringComparer.Ordinal);
			foreach (string file in files) {
				if (Path.Combine(folder, Path.GetFileNameWithoutExtension(file)) == full && !file.EndsWith(".meta")) {
					asset = new TextAsset(File.ReadAllBytes(file));
					asset.name = Path.GetFileNameWithoutExtension(file);
					_loaded[path] = asset;
					return asset;
				}
			}
			return null;
		}

		internal static void Reset() {
			_loaded.Clear();
		}
	}

	public static class Application {
		public static string persistentDataPath {
			get {
				string path = Engine.persistentDataPath;
				if (string.IsNullOrEmpty(path)) {
					path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				}
				if (string.IsNullOrEmpty(path)) {
					string local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
					path = Path.Combine(string.IsNullOrEmpty(local) ? Path.GetTempPath() : local, "Bowling");
				}
				Directory.CreateDirectory(path);
				return path;
			}
		}

		// Ends nothing here: sets Engine.quitRequested for the host's loop.
		public static void Quit() {
			Engine.quitRequested = true;
		}
	}

	public static class Debug {
		public static void Log(object message) {
			Write("Log: ", message, false);
		}

		public static void LogWarning(object message) {
			Write("Warning: ", message, false);
		}

		public static void LogError(object message) {
			Write("Error: ", message, true);
		}

		public static void LogException(Exception exception) {
			Write("Error: ", exception, true);
		}

		private static void Write(string kind, object message, bool error) {
			string line = kind + (message == null ? "Null" : message.ToString());
			Engine.logs.Add(line);
			if (error) {
				Engine.errors.Add(line);
				Console.Error.WriteLine(line);
			} else if (Engine.echoLog) {
				Console.WriteLine(line);
			}
		}
	}

	// ---- Android ----

	public enum AndroidCall {
		New,          // new AndroidJavaObject(className, args): member is "<init>"
		Call,         // Call / Call<T> on an object
		CallStatic,   // CallStatic / CallStatic<T> on a class (or an object's class)
		GetStatic,    // GetStatic<T>: member is the field's name
	}

	// The Android activity stand-in the host installs in Engine.androidActivity. className is the
	// Java class of the object or class called (an object got from the activity has the class name
	// the activity gave it). args hold AndroidJavaObjects for Java objects. returnType is
	// typeof(void) for a call with no result. For an AndroidJavaObject result, return an
	// AndroidJavaObject, or a string: the class name of a Java object to hand to the script.
	public interface IAndroidActivity {
		object Call(AndroidCall kind, string className, string member, object[] args, Type returnType);
	}

	// With no activity installed every call does nothing and returns default, except that an
	// AndroidJavaObject result is an empty object (class name "") so call chains go on.
	public class AndroidJavaObject : IDisposable {
		public string className { get; private set; }

		public AndroidJavaObject(string className, params object[] args) {
			this.className = className;
			Send(AndroidCall.New, "<init>", args, typeof(void));
		}

		internal AndroidJavaObject(string className, bool noConstructor) {
			this.className = className;
		}

		public void Call(string methodName, params object[] args) {
			Send(AndroidCall.Call, methodName, args, typeof(void));
		}

		public T Call<T>(string methodName, params object[] args) {
			return Result<T>(Send(AndroidCall.Call, methodName, args, typeof(T)));
		}

		public void CallStatic(string methodName, params object[] args) {
			Send(AndroidCall.CallStatic, methodName, args, typeof(void));
		}

		public T CallStatic<T>(string methodName, params object[] args) {
			return Result<T>(Send(AndroidCall.CallStatic, methodName, args, typeof(T)));
		}

		public T GetStatic<T>(string fieldName) {
			return Result<T>(Send(AndroidCall.GetStatic, fieldName, new object[0], typeof(T)));
		}

		private object Send(AndroidCall kind, string member, object[] args, Type returnType) {
			IAndroidActivity activity = Engine.androidActivity;
			return activity == null ? null : activity.Call(kind, className, member, args ?? new object[0], returnType);
		}

		private static T Result<T>(object result) {
			if (typeof(T) == typeof(AndroidJavaObject)) {
				if (result == null && Engine.androidActivity == null) {
					result = new AndroidJavaObject("", true);
				} else if (result is string) {
					result = new AndroidJavaObject((string)result, true);
				}
			}
			if (result == null) {
				return default(T);
			}
			if (result is T) {
				return (T)result;
			}
			return (T)Convert.ChangeType(result, typeof(T));
		}

		public void Dispose() {
		}
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) : base(className, true) {
		}
	}
}
