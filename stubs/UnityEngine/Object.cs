// Stand-in for the Unity engine, written for this project (no physics engine, no renderer).
// The object model: Object, GameObject, Component, Behaviour, MonoBehaviour. Lifecycle calls,
// coroutines, destruction and cloning are run by Engine (Engine.cs).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

	public class Object {
		private static int _nextId = 0;
		internal int _id = ++_nextId;
		private string _name = "";
		// _dying: being destroyed (its OnDisable/OnDestroy run); _destroyed: gone, equals null.
		internal bool _dying;
		internal bool _destroyed;

		public virtual string name { get { return _name; } set { _name = value; } }

		public int GetInstanceID() {
			return _id;
		}

		internal static bool IsDead(Object o) {
			return ReferenceEquals(o, null) || o._destroyed;
		}

		public static implicit operator bool(Object o) {
			return !IsDead(o);
		}

		public static bool operator ==(Object a, Object b) {
			bool aNull = IsDead(a), bNull = IsDead(b);
			if (aNull || bNull) {
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		public override bool Equals(object other) {
			if (other != null && !(other is Object)) {
				return false;
			}
			return this == (Object)other;
		}

		public override int GetHashCode() {
			return _id;
		}

		public override string ToString() {
			return _destroyed ? "null" : name + " (" + GetType().FullName + ")";
		}

		// A blank copy of an asset (Sprite, Material, ...) with its own id.
		internal Object CloneAsset() {
			Object copy = (Object)MemberwiseClone();
			copy._id = ++_nextId;
			return copy;
		}

		// Destroy takes effect at the end of the current frame (Engine.Step), or of the next frame
		// when called between frames; with t > 0, at the end of the frame in which t seconds of
		// scaled time have passed.
		public static void Destroy(Object obj, float t = 0f) {
			Engine.ScheduleDestroy(obj, t);
		}

		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject;
			if (go == null && target is Component) {
				go = ((Component)target).gameObject;
			}
			if (go != null) {
				go._dontDestroy = true;
			}
		}

		public static T Instantiate<T>(T original) where T : Object {
			return (T)Engine.Instantiate(original, null);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object {
			return (T)Engine.Instantiate(original, parent);
		}

		public static Object Instantiate(Object original) {
			return Engine.Instantiate(original, null);
		}

		public static Object Instantiate(Object original, Transform parent) {
			return Engine.Instantiate(original, parent);
		}

		// Active objects only; the enabled state of behaviours is not looked at.
		public static T FindObjectOfType<T>() where T : Object {
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object FindObjectOfType(Type type) {
			foreach (Object o in Engine.FindAll(type, false)) {
				return o;
			}
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object {
			List<T> found = new List<T>();
			foreach (Object o in Engine.FindAll(typeof(T), false)) {
				found.Add((T)o);
			}
			return found.ToArray();
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> _components = new List<Component>();
		internal bool _activeSelf = true;
		internal bool _dontDestroy;
		private readonly Transform _transform;

		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") {
		}

		public GameObject(string name, params Type[] components) {
			this.name = name;
			_transform = new RectTransform();
			_transform._gameObject = this;
			_components.Add(_transform);
			Engine.Register(this);
			foreach (Type t in components) {
				AddComponent(t);
			}
		}

		public Transform transform { get { return _transform; } }

		public bool activeSelf { get { return _activeSelf; } }

		public bool activeInHierarchy {
			get {
				if (!_activeSelf || _destroyed) {
					return false;
				}
				Transform p = _transform._parent;
				return p == null || p._gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value) {
			if (_activeSelf == value) {
				return;
			}
			_activeSelf = value;
			Engine.RefreshTree(this);
		}

		public bool CompareTag(string tag) {
			return this.tag == tag;
		}

		public T GetComponent<T>() {
			foreach (Component c in _components) {
				if (c is T && !c._destroyed) {
					return (T)(object)c;
				}
			}
			return default(T);
		}

		public Component GetComponent(Type type) {
			foreach (Component c in _components) {
				if (type.IsInstanceOfType(c) && !c._destroyed) {
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>() {
			List<T> found = new List<T>();
			Collect(found, false, true);
			return found.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false) {
			List<T> found = new List<T>();
			Collect(found, includeInactive, false);
			return found.Count > 0 ? found[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
			List<T> found = new List<T>();
			Collect(found, includeInactive, false);
			return found.ToArray();
		}

		public T GetComponentInParent<T>() {
			for (Transform t = _transform; t != null; t = t._parent) {
				if (t._gameObject.activeInHierarchy) {
					T c = t._gameObject.GetComponent<T>();
					if (c != null) {
						return c;
					}
				}
			}
			return default(T);
		}

		// Depth first, this object first; inactive objects are skipped unless includeInactive.
		private void Collect<T>(List<T> found, bool includeInactive, bool selfOnly) {
			if (!selfOnly && !includeInactive && !activeInHierarchy) {
				return;
			}
			foreach (Component c in _components) {
				if (c is T && !c._destroyed) {
					found.Add((T)(object)c);
				}
			}
			if (!selfOnly) {
				foreach (Transform child in _transform._children) {
					child._gameObject.Collect(found, includeInactive, false);
				}
			}
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		// Components named by [RequireComponent] are added first, as Unity does. Every object
		// already has a RectTransform, so adding a Transform returns it.
		public Component AddComponent(Type type) {
			if (typeof(Transform).IsAssignableFrom(type)) {
				return _transform;
			}
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true)) {
				foreach (Type t in new Type[] { req.m_Type0, req.m_Type1, req.m_Type2 }) {
					if (t != null && GetComponent(t) == null) {
						AddComponent(t);
					}
				}
			}
			Component c = CreateComponent(type);
			Engine.Added(c);
			return c;
		}

		// A component attached with no lifecycle call yet.
		internal Component CreateComponent(Type type) {
			Component c = (Component)Activator.CreateInstance(type, true);
			c._gameObject = this;
			_components.Add(c);
			return c;
		}

		// Active objects only; a name with '/' is a path from a root object.
		public static GameObject Find(string name) {
			foreach (GameObject go in Engine.Objects()) {
				if (!go.activeInHierarchy) {
					continue;
				}
				if (name.IndexOf('/') < 0) {
					if (go.name == name) {
						return go;
					}
				} else if (go.transform.parent == null) {
					Transform t = go.transform.Find(name.Substring(name.IndexOf('/') + 1));
					if (go.name == name.Substring(0, name.IndexOf('/')) && t != null && t.gameObject.activeInHierarchy) {
						return t.gameObject;
					}
				}
			}
			return null;
		}

		// Calls the named method on every MonoBehaviour of this object (the host uses it to
		// deliver OnCollisionEnter/OnTriggerEnter and the like). No receiver is no error here.
		public void SendMessage(string methodName, object value = null) {
			foreach (Component c in _components.ToArray()) {
				if (c is MonoBehaviour && !c._destroyed) {
					Engine.Send((MonoBehaviour)c, methodName, value, true);
				}
			}
		}
	}

	public class Component : Object {
		internal GameObject _gameObject;
		// Added while a scene was built: no lifecycle call until the scene wakes.
		internal bool _held;

		public GameObject gameObject { get { return _gameObject; } }

		public Transform transform { get { return _gameObject.transform; } }

		public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }

		public string tag { get { return _gameObject.tag; } set { _gameObject.tag = value; } }

		public bool CompareTag(string tag) {
			return _gameObject.tag == tag;
		}

		public T GetComponent<T>() {
			return _gameObject.GetComponent<T>();
		}

		public Component GetComponent(Type type) {
			return _gameObject.GetComponent(type);
		}

		public T GetComponentInChildren<T>(bool includeInactive = false) {
			return _gameObject.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
			return _gameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public T GetComponentInParent<T>() {
			return _gameObject.GetComponentInParent<T>();
		}
	}

	public class Behaviour : Component {
		internal bool _enabled = true;

		// OnEnable/OnDisable run on a change while the object is active.
		public bool enabled {
			get { return _enabled; }
			set {
				if (_enabled == value) {
					return;
				}
				_enabled = value;
				if (this is MonoBehaviour) {
					Engine.Refresh((MonoBehaviour)this);
				}
			}
		}

		public bool isActiveAndEnabled { get { return _enabled && _gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour {
		// _awoken: Awake ran; _enableCalled: OnEnable ran with no OnDisable since; _started: Start ran.
		internal bool _awoken;
		internal bool _enableCalled;
		internal bool _started;

		public Coroutine StartCoroutine(IEnumerator routine) {
			return Engine.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName) {
			return Engine.StartCoroutine(this, methodName);
		}

		public void StopCoroutine(string methodName) {
			Engine.StopCoroutines(this, c => c._methodName == methodName);
		}

		public void StopCoroutine(IEnumerator routine) {
			Engine.StopCoroutines(this, c => c._routine == routine);
		}

		public void StopCoroutine(Coroutine routine) {
			Engine.StopCoroutines(this, c => c == routine);
		}

		public void StopAllCoroutines() {
			Engine.StopCoroutines(this, null);
		}

		public static void print(object message) {
			Debug.Log(message);
		}
	}
}
