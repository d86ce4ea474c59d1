// Stand-in for the Unity engine, written for this project (no physics engine, no renderer).
// Engine is the host's side (not Unity's API): it runs the frame loop, the lifecycle messages,
// coroutines, destruction, Instantiate and scene loading.
//
// Host API (all static):
//   Reset()                         forgets everything: all objects (DontDestroyOnLoad ones too, with no
//                                   OnDisable/OnDestroy calls; they become == null), coroutines, scenes
//                                   registered, the scene name, time, input, logs, the quit flag,
//                                   persistentDataPath, the Android activity, the screen size.
//   RegisterScene(name, builder)    the builder makes the scene's objects when the scene is loaded.
//   LoadScene(name)                 loads a registered scene at once (SceneManager.LoadScene waits for
//                                   the start of the next Step).
//   sceneName                       the name of the scene loaded last ("" before any).
//   Step(dt)                        runs one frame of dt seconds (unscaled).
//   Run(seconds, dt = 1/60)         runs frames of dt until that many seconds (unscaled) have passed.
//   Broadcast(message, arg = null)  sends a message (e.g. "OnApplicationPause", true) to every
//                                   MonoBehaviour of an active object.
//   SetTouches(touches)             the touches of the next frame (Input.touches); cleared after it.
//   SetMousePosition(position)      Input.mousePosition from now on.
//   SetMouseButton(button, down)    presses or releases a mouse button: GetMouseButtonDown/Up are true
//                                   in the next frame, GetMouseButton while held.
//   PressKey(key)                   Input.GetKeyDown(key) is true in the next frame.
//   SetAcceleration(value)          Input.acceleration from now on.
//   androidActivity                 the Android activity stand-in AndroidJavaClass/Object calls go to.
//   persistentDataPath              overrides Application.persistentDataPath (null: the environment
//                                   variable UNITY_PERSISTENT_DATA_PATH, else a folder under the
//                                   user's local application data, or the temp folder).
//   quitRequested                   true once Application.Quit() was called.
//   logs                            every Debug line logged ("Log: ", "Warning: ", "Error: " first).
//   errors                          the errors logged: Debug.LogError/LogException, exceptions thrown
//                                   by scripts' messages and coroutines (also written to stderr).
//   echoLog                         writes Debug.Log/LogWarning lines to stdout too (default false).
// Screen.SetResolution(width, height, fullscreen) sets Screen.width/height (720x1280 at first).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public static class Engine {
		private static readonly List<GameObject> _objects = new List<GameObject>();
		private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
		private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		private static readonly List<Object> _pendingDestroys = new List<Object>();
		private static readonly List<KeyValuePair<Object, double>> _timedDestroys = new List<KeyValuePair<Object, double>>();
		private static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
		private static readonly Dictionary<(Type, string, bool), MethodInfo> _messages = new Dictionary<(Type, string, bool), MethodInfo>();
		private static List<Component> _building;
		private static string _pendingScene;
		private static bool _inStep;
		private static double _fixedAccumulator;

		public static IAndroidActivity androidActivity;
		public static string persistentDataPath;
		public static bool quitRequested;
		public static bool echoLog;
		public static readonly List<string> logs = new List<string>();
		public static readonly List<string> errors = new List<string>();

		public static string sceneName { get; private set; } = "";

		public static void Reset() {
			foreach (GameObject go in _objects) {
				go._destroyed = true;
				foreach (Component c in go._components) {
					c._destroyed = true;
				}
			}
			_objects.Clear();
			_behaviours.Clear();
			_coroutines.Clear();
			_pendingDestroys.Clear();
			_timedDestroys.Clear();
			_scenes.Clear();
			_building = null;
			_pendingScene = null;
			_fixedAccumulator = 0;
			sceneName = "";
			Time.Reset();
			Input.Reset();
			Resources.Reset();
			Screen.SetResolution(720, 1280, true);
			androidActivity = null;
			persistentDataPath = null;
			quitRequested = false;
			logs.Clear();
			errors.Clear();
		}

		public static void RegisterScene(string name, Action builder) {
			_scenes[name] = builder;
		}

		public static void SetTouches(params Touch[] touches) {
			Input._touches = touches ?? new Touch[0];
		}

		public static void SetMousePosition(Vector3 position) {
			Input._mousePosition = position;
		}

		public static void SetMouseButton(int button, bool down) {
			Input.SetMouseButton(button, down);
		}

		public static void PressKey(KeyCode key) {
			Input._keysDown.Add(key);
		}

		public static void SetAcceleration(Vector3 acceleration) {
			Input._acceleration = acceleration;
		}

		public static void Broadcast(string message, object arg = null) {
			foreach (MonoBehaviour b in _behaviours.ToArray()) {
				if (!b._destroyed && !b._held && b.gameObject.activeInHierarchy) {
					Send(b, message, arg, true);
				}
			}
		}

		public static void Run(float seconds, float dt = 1f / 60f) {
			for (double t = 0; t + dt * 0.5 < seconds; t += dt) {
				Step(dt);
			}
		}

		// One frame: a pending scene load; time; Start of new behaviours; fixed steps (FixedUpdate,
		// then each non-kinematic Rigidbody moves by velocity * fixedDeltaTime); Update; coroutines;
		// LateUpdate; WaitForEndOfFrame coroutines; destroys due. Input set for the frame is cleared.
		public static void Step(float dt) {
			if (_inStep) {
				throw new InvalidOperationException("Engine.Step called from inside a frame");
			}
			_inStep = true;
			try {
				if (_pendingScene != null) {
					LoadNow(_pendingScene);
				}
				Time.Advance(dt);

				foreach (MonoBehaviour b in _behaviours.ToArray()) {
					if (!b._started && b._enableCalled && !b._destroyed) {
						b._started = true;
						Send(b, "Start", null);
					}
				}

				_fixedAccumulator += Time.deltaTime;
				while (Time.fixedDeltaTime > 0 && _fixedAccumulator + 1e-6 >= Time.fixedDeltaTime) {
					_fixedAccumulator -= Time.fixedDeltaTime;
					Time.BeginFixed();
					SendToLive("FixedUpdate");
					foreach (GameObject go in _objects.ToArray()) {
						foreach (Component c in go._components) {
							Rigidbody body = c as Rigidbody;
							if (body != null && !body.isKinematic && !body._destroyed && go.activeInHierarchy) {
								go.transform.position += body.velocity * Time.fixedDeltaTime;
							}
						}
					}
					Time.EndFixed();
				}

				SendToLive("Update");
				ResumeCoroutines(false);
				SendToLive("LateUpdate");
				ResumeCoroutines(true);
				DestroyDue();
			} finally {
				_inStep = false;
				Input.EndFrame();
			}
		}

		private static void SendToLive(string message) {
			foreach (MonoBehaviour b in _behaviours.ToArray()) {
				if (b._started && b._enableCalled && !b._destroyed) {
					Send(b, message, null);
				}
			}
		}

		// ---- objects and lifecycle ----

		internal static void Register(GameObject go) {
			_objects.Add(go);
		}

		internal static IEnumerable<GameObject> Objects() {
			return _objects.ToArray().Where(go => !go._destroyed);
		}

		internal static IEnumerable<Object> FindAll(Type type, bool includeInactive) {
			foreach (GameObject go in Objects()) {
				if (!includeInactive && !go.activeInHierarchy) {
					continue;
				}
				if (type.IsInstanceOfType(go)) {
					yield return go;
				}
				foreach (Component c in go._components.ToArray()) {
					if (type.IsInstanceOfType(c) && !c._destroyed) {
						yield return c;
					}
				}
			}
		}

		// A component was attached: it wakes now if its object is active, or waits for the scene
		// being built.
		internal static void Added(Component c) {
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null) {
				_behaviours.Add(b);
			}
			if (_building != null) {
				c._held = true;
				_building.Add(c);
			} else if (b != null) {
				Refresh(b);
			}
		}

		internal static void RefreshTree(GameObject go) {
			foreach (Component c in go._components.ToArray()) {
				if (c is MonoBehaviour) {
					Refresh((MonoBehaviour)c);
				}
			}
			foreach (Transform child in go.transform._children.ToArray()) {
				RefreshTree(child.gameObject);
			}
		}

		// Brings a behaviour's calls in line with its state: Awake on the first time its object is
		// active, OnEnable/OnDisable as it becomes live or stops being live (active and enabled); an
		// inactive object's coroutines stop.
		internal static void Refresh(MonoBehaviour b) {
			if (b._destroyed || b._dying || b._held) {
				return;
			}
			if (!b._awoken && b.gameObject.activeInHierarchy) {
				b._awoken = true;
				Send(b, "Awake", null);
			}
			bool live = b._enabled && b.gameObject.activeInHierarchy && !b._destroyed && !b._dying;
			if (live && !b._enableCalled) {
				b._enableCalled = true;
				Send(b, "OnEnable", null);
			} else if (!live && b._enableCalled) {
				b._enableCalled = false;
				Send(b, "OnDisable", null);
			}
			if (!b.gameObject.activeInHierarchy) {
				StopCoroutines(b, null);
			}
		}

		// Calls a message method (any visibility, found by name on the script's class and its bases):
		// the lifecycle ones (arg null) take no parameter; others take arg, or no parameter.
		// Exceptions are logged, as Unity does, and go no further.
		internal static void Send(MonoBehaviour b, string message, object arg, bool hasArg = false) {
			MethodInfo method = FindMessage(b.GetType(), message, hasArg);
			if (method == null) {
				return;
			}
			try {
				object result = method.Invoke(b, method.GetParameters().Length == 0 ? null : new object[] { arg });
				if (result is IEnumerator && b.gameObject.activeInHierarchy) {
					StartCoroutine(b, (IEnumerator)result, null);
				}
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException ?? e);
			} catch (ArgumentException e) {
				Debug.LogException(e);
			}
		}

		private static MethodInfo FindMessage(Type type, string message, bool hasArg) {
			(Type, string, bool) key = (type, message, hasArg);
			MethodInfo found;
			if (_messages.TryGetValue(key, out found)) {
				return found;
			}
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					int count = m.GetParameters().Length;
					if (m.Name == message && !m.IsGenericMethod && (count == 0 || (hasArg && count == 1))) {
						if (found == null || count == 1) {
							found = m;
						}
					}
				}
			}
			_messages[key] = found;
			return found;
		}

		// ---- destruction ----

		internal static void ScheduleDestroy(Object obj, float t) {
			if (Object.IsDead(obj)) {
				return;
			}
			if (t > 0f) {
				_timedDestroys.Add(new KeyValuePair<Object, double>(obj, Time._time + t));
			} else if (!_pendingDestroys.Exists(x => ReferenceEquals(x, obj))) {
				_pendingDestroys.Add(obj);
			}
		}

		private static void DestroyDue() {
			while (_pendingDestroys.Count > 0) {
				Object obj = _pendingDestroys[0];
				_pendingDestroys.RemoveAt(0);
				DestroyNow(obj);
			}
			foreach (KeyValuePair<Object, double> due in _timedDestroys.ToArray()) {
				if (Time._time + 1e-5 >= due.Value) {
					_timedDestroys.RemoveAll(x => ReferenceEquals(x.Key, due.Key) && x.Value == due.Value);
					DestroyNow(due.Key);
				}
			}
		}

		// OnDisable for the live behaviours of the object and its children, then OnDestroy for the
		// awoken ones; then all of it is gone (== null) and detached from its parent.
		internal static void DestroyNow(Object obj) {
			if (Object.IsDead(obj) || obj._dying) {
				return;
			}
			GameObject go = obj as GameObject;
			if (obj is Transform) {
				Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject");
				return;
			}
			if (go == null && !(obj is Component)) {
				obj._destroyed = true;
				return;
			}
			List<GameObject> tree = new List<GameObject>();
			List<Component> parts = new List<Component>();
			if (go != null) {
				CollectTree(go, tree);
				foreach (GameObject g in tree) {
					g._dying = true;
					parts.AddRange(g._components);
				}
			} else {
				parts.Add((Component)obj);
			}
			foreach (Component c in parts) {
				c._dying = true;
			}
			foreach (Component c in parts) {
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && b._enableCalled) {
					b._enableCalled = false;
					Send(b, "OnDisable", null);
				}
			}
			foreach (Component c in parts) {
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && b._awoken && !b._held) {
					Send(b, "OnDestroy", null);
				}
			}
			foreach (Component c in parts) {
				c._destroyed = true;
				if (c is MonoBehaviour) {
					StopCoroutines((MonoBehaviour)c, null);
				}
				c.gameObject._components.RemoveAll(x => ReferenceEquals(x, c));
			}
			_behaviours.RemoveAll(b => b._destroyed);
			if (go != null) {
				foreach (GameObject g in tree) {
					g._destroyed = true;
				}
				if (go.transform._parent != null) {
					go.transform._parent._children.RemoveAll(x => ReferenceEquals(x, go.transform));
					go.transform._parent = null;
				}
				_objects.RemoveAll(g => g._destroyed);
			}
		}

		private static void CollectTree(GameObject go, List<GameObject> tree) {
			tree.Add(go);
			foreach (Transform child in go.transform._children) {
				CollectTree(child.gameObject, tree);
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, string methodName) {
			MethodInfo method = null;
			for (Type t = owner.GetType(); method == null && t != null; t = t.BaseType) {
				method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == 0 && typeof(IEnumerator).IsAssignableFrom(m.ReturnType));
			}
			if (method == null) {
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started: no such method on " + owner.GetType().Name);
				return null;
			}
			return StartCoroutine(owner, (IEnumerator)method.Invoke(owner, null), methodName);
		}

		// Runs the routine at once up to its first yield, as Unity does.
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName) {
			if (routine == null) {
				throw new NullReferenceException("routine is null");
			}
			if (!owner.gameObject.activeInHierarchy || owner._dying) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(owner, routine, methodName);
			_coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which) {
			foreach (Coroutine c in _coroutines.ToArray()) {
				if (c._owner == owner && (which == null || which(c))) {
					c._done = true;
					_coroutines.Remove(c);
				}
			}
		}

		// Moves the coroutine on to its next yield. A yielded IEnumerator runs inside it as a
		// sub-coroutine; when that ends, the outer one goes on at once.
		private static void Advance(Coroutine c) {
			while (!c._done) {
				IEnumerator top = c._stack.Peek();
				bool more;
				try {
					more = top.MoveNext();
				} catch (Exception e) {
					Debug.LogException(e);
					more = false;
					c._stack.Clear();
				}
				if (c._done) {
					return;
				}
				if (!more) {
					if (c._stack.Count > 0) {
						c._stack.Pop();
					}
					if (c._stack.Count == 0) {
						c._done = true;
						_coroutines.Remove(c);
						return;
					}
					continue;
				}
				object yielded = top.Current;
				if (yielded is IEnumerator) {
					c._stack.Push((IEnumerator)yielded);
					continue;
				}
				c._wait = yielded;
				c._waitFrame = Time.frameCount;
				if (yielded is WaitForSeconds) {
					c._waitUntil = Time._time + ((WaitForSeconds)yielded)._seconds;
				} else if (yielded is WaitForSecondsRealtime) {
					c._waitUntil = Time._realtime + ((WaitForSecondsRealtime)yielded).waitTime;
				}
				return;
			}
		}

		// endOfFrame: resumes the coroutines waiting for WaitForEndOfFrame; otherwise all the others
		// that are due (yield null and other values: a later frame; WaitForSeconds: scaled time;
		// WaitForSecondsRealtime: unscaled time; a Coroutine: when it has finished).
		private static void ResumeCoroutines(bool endOfFrame) {
			foreach (Coroutine c in _coroutines.ToArray()) {
				if (c._done) {
					continue;
				}
				if (c._owner._destroyed || !c._owner.gameObject.activeInHierarchy) {
					c._done = true;
					_coroutines.Remove(c);
					continue;
				}
				object w = c._wait;
				bool due;
				if (w is WaitForEndOfFrame) {
					due = endOfFrame;
				} else if (endOfFrame) {
					due = false;
				} else if (w is WaitForSeconds) {
					due = Time.frameCount > c._waitFrame && Time._time + 1e-5 >= c._waitUntil;
				} else if (w is WaitForSecondsRealtime) {
					due = Time.frameCount > c._waitFrame && Time._realtime + 1e-5 >= c._waitUntil;
				} else if (w is Coroutine) {
					due = ((Coroutine)w)._done;
				} else {
					due = Time.frameCount > c._waitFrame;
				}
				if (due) {
					Advance(c);
				}
			}
		}

		// ---- Instantiate ----

		// Clones a GameObject with its children and components, or a component's object (returning
		// the clone's component), or an asset. Serialized fields are copied (public ones and
		// [SerializeField] ones; all fields of engine components); arrays and lists are copied;
		// references to the original's objects and components point at the clone's. Other fields
		// keep what the constructor gave them. The clone wakes now if active.
		internal static Object Instantiate(Object original, Transform parent) {
			if (Object.IsDead(original)) {
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject source = original as GameObject;
			if (source == null && original is Component) {
				source = ((Component)original).gameObject;
			}
			if (source == null) {
				return original.CloneAsset();
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component> created = new List<Component>();
			GameObject clone = CloneObject(source, map, created);
			clone.name = source.name + "(Clone)";
			if (parent != null) {
				clone.transform._parent = parent;
				parent._children.Add(clone.transform);
			} else {
				clone.transform._localPosition = source.transform.position;
				clone.transform._localEuler = source.transform.rotation.eulerAngles;
			}
			foreach (KeyValuePair<object, object> pair in map.ToArray()) {
				if (pair.Key is Component && !(pair.Key is Transform)) {
					CopyFields((Component)pair.Key, (Component)pair.Value, map);
				}
			}
			foreach (Component c in created) {
				Added(c);
			}
			return (Object)map[original];
		}

		private static GameObject CloneObject(GameObject source, Dictionary<object, object> map, List<Component> created) {
			GameObject clone = new GameObject(source.name);
			clone._activeSelf = source._activeSelf;
			clone.layer = source.layer;
			clone.tag = source.tag;
			clone.transform.CopyFrom(source.transform);
			map[source] = clone;
			map[source.transform] = clone.transform;
			foreach (Component c in source._components) {
				if (!(c is Transform) && !c._destroyed) {
					Component copy = clone.CreateComponent(c.GetType());
					map[c] = copy;
					created.Add(copy);
				}
			}
			foreach (Transform child in source.transform._children) {
				GameObject childClone = CloneObject(child.gameObject, map, created);
				childClone.transform._parent = clone.transform;
				clone.transform._children.Add(childClone.transform);
			}
			return clone;
		}

		private static void CopyFields(Component source, Component copy, Dictionary<object, object> map) {
			if (source is Behaviour) {
				((Behaviour)copy)._enabled = ((Behaviour)source)._enabled;
			}
			for (Type t = source.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType) {
				bool engineType = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) {
						continue;
					}
					if (engineType || IsSerialized(f)) {
						f.SetValue(copy, CopyValue(f.GetValue(source), map));
					}
				}
			}
		}

		private static bool IsSerialized(FieldInfo f) {
			return (f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute), false)) || f.IsDefined(typeof(SerializeField), false);
		}

		private static object CopyValue(object value, Dictionary<object, object> map) {
			object mapped;
			if (value == null) {
				return null;
			}
			if (map.TryGetValue(value, out mapped)) {
				return mapped;
			}
			if (value is Material) {
				return ((Material)value).CloneAsset();
			}
			if (value is Events.UnityEventBase) {
				return ((Events.UnityEventBase)value).Copy();
			}
			if (value is Array && ((Array)value).Rank == 1) {
				Array array = (Array)((Array)value).Clone();
				for (int i = 0; i < array.Length; i++) {
					array.SetValue(CopyValue(array.GetValue(i), map), i);
				}
				return array;
			}
			Type type = value.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value) {
					list.Add(CopyValue(item, map));
				}
				return list;
			}
			return value;
		}

		// ---- scenes ----

		internal static void RequestScene(string name) {
			if (!_scenes.ContainsKey(name)) {
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				return;
			}
			_pendingScene = name;
		}

		public static void LoadScene(string name) {
			RequestScene(name);
			if (_pendingScene == name) {
				LoadNow(name);
			}
		}

		// Destroys the root objects not kept by DontDestroyOnLoad, runs the scene's builder, fills
		// the engine-typed fields the builder left null, then wakes the scene's active objects.
		private static void LoadNow(string name) {
			_pendingScene = null;
			DestroyDue();
			foreach (GameObject go in _objects.ToArray()) {
				if (!go._destroyed && go.transform._parent == null && !go._dontDestroy) {
					DestroyNow(go);
				}
			}
			sceneName = name;
			List<Component> built = new List<Component>();
			_building = built;
			try {
				_scenes[name]();
				// Objects already kept by DontDestroyOnLoad were made by code (singletons), not by the
				// scene, so they get no blanks.
				for (int i = 0; i < built.Count; i++) {
					if (built[i] is MonoBehaviour && built[i].GetType().Assembly != typeof(Object).Assembly
						&& !built[i].transform.root.gameObject._dontDestroy) {
						FillBlanks(built[i]);
					}
				}
			} catch (Exception e) {
				Debug.LogException(e);
			} finally {
				_building = null;
			}
			foreach (Component c in built) {
				c._held = false;
			}
			foreach (Component c in built) {
				if (c is MonoBehaviour) {
					Refresh((MonoBehaviour)c);
				}
			}
		}

		// Public and [SerializeField] fields (not [HideInInspector] or [NonSerialized] ones) of an
		// engine type that are null get a blank: a child object (holding the component asked for) or
		// a blank asset; so do the null elements of arrays of such types.
		private static void FillBlanks(Component owner) {
			for (Type t = owner.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly || !IsSerialized(f) || f.IsDefined(typeof(HideInInspector), false)) {
						continue;
					}
					Type ft = f.FieldType;
					if (ft.IsArray && ft.GetArrayRank() == 1 && IsFillable(ft.GetElementType())) {
						Array array = (Array)f.GetValue(owner);
						for (int i = 0; array != null && i < array.Length; i++) {
							if (array.GetValue(i) == null) {
								array.SetValue(Blank(ft.GetElementType(), f.Name + "[" + i + "]", owner), i);
							}
						}
					} else if (IsFillable(ft) && f.GetValue(owner) == null) {
						f.SetValue(owner, Blank(ft, f.Name, owner));
					}
				}
			}
		}

		private static bool IsFillable(Type type) {
			return typeof(Object).IsAssignableFrom(type) && type.Assembly == typeof(Object).Assembly && !type.IsAbstract
				&& type != typeof(Object) && type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour);
		}

		private static Object Blank(Type type, string name, Component owner) {
			if (!typeof(GameObject).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type)) {
				Object asset = (Object)Activator.CreateInstance(type, true);
				asset.name = name;
				return asset;
			}
			GameObject go = new GameObject(name);
			go.transform.SetParent(owner.transform, false);
			if (type == typeof(GameObject)) {
				return go;
			}
			return go.AddComponent(type);
		}
	}

	public class YieldInstruction {
	}

	public sealed class Coroutine : YieldInstruction {
		internal readonly MonoBehaviour _owner;
		internal readonly IEnumerator _routine;
		internal readonly string _methodName;
		internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		internal object _wait;
		internal int _waitFrame;
		internal double _waitUntil;
		internal bool _done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName) {
			_owner = owner;
			_routine = routine;
			_methodName = methodName;
			_stack.Push(routine);
		}
	}

	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float _seconds;

		public WaitForSeconds(float seconds) {
			_seconds = seconds;
		}
	}

	public sealed class WaitForSecondsRealtime : YieldInstruction {
		public float waitTime;

		public WaitForSecondsRealtime(float time) {
			waitTime = time;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction {
	}
}

namespace UnityEngine.SceneManagement {

	public struct Scene {
		private readonly string _name;

		internal Scene(string name) {
			_name = name;
		}

		public string name { get { return _name; } }

		public bool IsValid() {
			return !string.IsNullOrEmpty(_name);
		}
	}

	// Scenes are the builders the host registered (Engine.RegisterScene). LoadScene loads at the
	// start of the next frame (Engine.Step), as Unity does; an unknown scene is an error and
	// changes nothing.
	public static class SceneManager {
		public static void LoadScene(string sceneName) {
			Engine.RequestScene(sceneName);
		}

		public static Scene GetActiveScene() {
			return new Scene(Engine.sceneName);
		}
	}
}
