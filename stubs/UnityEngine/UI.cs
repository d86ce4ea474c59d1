// Stand-in for the Unity engine, written for this project (no physics engine, no renderer).
// The UI components (UnityEngine.UI), UnityEvent (UnityEngine.Events) and the pointer event types
// (UnityEngine.EventSystems). Nothing is drawn and no pointer is routed: the host calls a button's
// onClick.Invoke() or a handler's OnPointerDown/OnDrag/... itself.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events {

	public delegate void UnityAction();

	public abstract class UnityEventBase {
		internal abstract UnityEventBase Copy();
	}

	public class UnityEvent : UnityEventBase {
		private List<UnityAction> _listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) {
			_listeners.Add(call);
		}

		public void RemoveAllListeners() {
			_listeners.Clear();
		}

		public void Invoke() {
			foreach (UnityAction call in _listeners.ToArray()) {
				call();
			}
		}

		// A clone's event keeps the listeners (as Unity keeps the ones wired in the scene).
		internal override UnityEventBase Copy() {
			UnityEvent copy = (UnityEvent)MemberwiseClone();
			copy._listeners = new List<UnityAction>(_listeners);
			return copy;
		}
	}
}

namespace UnityEngine.EventSystems {

	public class UIBehaviour : MonoBehaviour {
	}

	public class EventSystem : UIBehaviour {
	}

	public class BaseEventData {
		public BaseEventData(EventSystem eventSystem) {
		}
	}

	public class PointerEventData : BaseEventData {
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 pressPosition { get; set; }

		public PointerEventData(EventSystem eventSystem) : base(eventSystem) {
		}
	}

	public interface IEventSystemHandler {
	}

	public interface IPointerClickHandler : IEventSystemHandler {
		void OnPointerClick(PointerEventData eventData);
	}

	public interface IPointerDownHandler : IEventSystemHandler {
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler : IEventSystemHandler {
		void OnPointerUp(PointerEventData eventData);
	}

	public interface IDragHandler : IEventSystemHandler {
		void OnDrag(PointerEventData eventData);
	}
}

namespace UnityEngine.UI {

	public abstract class Graphic : UIBehaviour {
		public Color color = Color.white;
		public bool raycastTarget = true;

		public RectTransform rectTransform { get { return (RectTransform)transform; } }

		public virtual void SetNativeSize() {
		}
	}

	public abstract class MaskableGraphic : Graphic {
	}

	public class Text : MaskableGraphic {
		public string text = "";
		public int fontSize = 14;

		// No font here: an estimate of half the font size a character, 1.2 font sizes a line.
		public float preferredWidth {
			get {
				int longest = 0;
				foreach (string line in (text ?? "").Split('\n')) {
					longest = Mathf.Max(longest, line.Length);
				}
				return longest * fontSize * 0.5f;
			}
		}

		public float preferredHeight { get { return (text ?? "").Split('\n').Length * fontSize * 1.2f; } }
	}

	public class Image : MaskableGraphic {
		public Sprite sprite;
		public float fillAmount = 1f;
	}

	public class Selectable : UIBehaviour {
		public bool interactable = true;
	}

	public class Button : Selectable {
		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		public class ButtonClickedEvent : Events.UnityEvent {
		}
	}
}
