// Stand-in for the Unity engine, written for this project (no physics engine, no renderer).
// Transform and RectTransform. Simplified: a world position is the parent's world position plus
// the local position (the parents' rotation and scale are not applied to it); a world rotation is
// the parents' rotations composed with the local one. Every GameObject's transform is a
// RectTransform, whose anchoredPosition is the local position's x and y (anchors at the middle).
using System.Collections.Generic;

namespace UnityEngine {

	public enum Space {
		World = 0,
		Self = 1,
	}

	public class Transform : Component {
		internal Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();
		internal Vector3 _localPosition = Vector3.zero;
		internal Vector3 _localEuler = Vector3.zero;
		internal Vector3 _localScale = Vector3.one;

		internal Transform() {
		}

		public Transform parent { get { return _parent; } set { SetParent(value, true); } }

		internal Transform root { get { return _parent == null ? this : _parent.root; } }

		public int childCount { get { return _children.Count; } }

		public Transform GetChild(int index) {
			return _children[index];
		}

		public void SetParent(Transform parent) {
			SetParent(parent, true);
		}

		// A change of parent can change whether the object is active in the hierarchy; the
		// OnEnable/OnDisable calls follow.
		public void SetParent(Transform parent, bool worldPositionStays) {
			if (parent == _parent) {
				return;
			}
			Vector3 position = this.position;
			Quaternion rotation = this.rotation;
			if (_parent != null) {
				_parent._children.Remove(this);
			}
			_parent = parent;
			if (parent != null) {
				parent._children.Add(this);
			}
			if (worldPositionStays) {
				this.position = position;
				this.rotation = rotation;
			}
			Engine.RefreshTree(_gameObject);
		}

		// A name, or a path of names separated by '/', among the descendants; inactive ones too.
		public Transform Find(string name) {
			Transform t = this;
			foreach (string part in name.Split('/')) {
				Transform next = null;
				foreach (Transform child in t._children) {
					if (child.name == part) {
						next = child;
						break;
					}
				}
				if (next == null) {
					return null;
				}
				t = next;
			}
			return t;
		}

		public Vector3 position {
			get { return _parent == null ? _localPosition : _parent.position + _localPosition; }
			set { _localPosition = _parent == null ? value : value - _parent.position; }
		}

		public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }

		// Each angle in 0..360, as Unity reports them.
		public Vector3 localEulerAngles {
			get { return new Vector3(Mathf.Repeat(_localEuler.x, 360f), Mathf.Repeat(_localEuler.y, 360f), Mathf.Repeat(_localEuler.z, 360f)); }
			set { _localEuler = value; }
		}

		public Vector3 eulerAngles {
			get { return ParentRotationIsIdentity() ? localEulerAngles : rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Quaternion localRotation {
			get { return Quaternion.Euler(_localEuler); }
			set { _localEuler = value.eulerAngles; }
		}

		public Quaternion rotation {
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set {
				if (ParentRotationIsIdentity()) {
					localRotation = value;
				} else {
					localRotation = Quaternion.Inverse(_parent.rotation) * value;
				}
			}
		}

		private bool ParentRotationIsIdentity() {
			for (Transform t = _parent; t != null; t = t._parent) {
				if (t._localEuler != Vector3.zero) {
					return false;
				}
			}
			return true;
		}

		public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }

		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public void Rotate(Vector3 eulers, Space relativeTo = Space.Self) {
			if (relativeTo == Space.Self) {
				localRotation = localRotation * Quaternion.Euler(eulers);
			} else {
				rotation = Quaternion.Euler(eulers) * rotation;
			}
		}

		public void Translate(Vector3 translation, Space relativeTo = Space.Self) {
			position += relativeTo == Space.Self ? rotation * translation : translation;
		}

		public void LookAt(Transform target) {
			LookAt(target.position);
		}

		public void LookAt(Vector3 worldPosition) {
			Vector3 direction = worldPosition - position;
			if (direction != Vector3.zero) {
				rotation = Quaternion.LookRotation(direction);
			}
		}

		internal virtual void CopyFrom(Transform other) {
			_localPosition = other._localPosition;
			_localEuler = other._localEuler;
			_localScale = other._localScale;
		}
	}

	public sealed class RectTransform : Transform {
		public Vector2 sizeDelta = new Vector2(100f, 100f);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);

		internal RectTransform() {
		}

		public Vector2 anchoredPosition {
			get { return new Vector2(_localPosition.x, _localPosition.y); }
			set { _localPosition = new Vector3(value.x, value.y, _localPosition.z); }
		}

		// Width and height are sizeDelta's (anchors are taken as together).
		public Rect rect {
			get { return new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y); }
		}

		// The lower left corner's offset (the anchors being together): setting it moves that corner
		// and keeps the upper right one.
		public Vector2 offsetMin {
			get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
			set {
				Vector2 max = anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot);
				sizeDelta = max - value;
				anchoredPosition = value + Vector2.Scale(sizeDelta, pivot);
			}
		}

		internal override void CopyFrom(Transform other) {
			base.CopyFrom(other);
			RectTransform r = other as RectTransform;
			if (r != null) {
				sizeDelta = r.sizeDelta;
				pivot = r.pivot;
			}
		}
	}
}
