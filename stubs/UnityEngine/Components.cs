// Stand-in for the Unity engine, written for this project (no physics engine, no renderer).
// Engine components (Camera, Rigidbody, colliders, renderers, AudioSource), assets, attributes
// and layers. Nothing is drawn or heard: these hold the state the scripts set and read.
using System;
using System.Text;

namespace UnityEngine {

	public class Camera : Behaviour {
		public float fieldOfView = 60f;

		// The first live camera on an active object tagged "MainCamera".
		public static Camera main {
			get {
				foreach (Object o in Engine.FindAll(typeof(Camera), false)) {
					Camera c = (Camera)o;
					if (c.enabled && c.CompareTag("MainCamera")) {
						return c;
					}
				}
				return null;
			}
		}
	}

	public enum ForceMode {
		Force = 0,
		Acceleration = 5,
		Impulse = 1,
		VelocityChange = 2,
	}

	// No gravity, collisions or drag: each fixed step moves a non-kinematic body by its velocity.
	public class Rigidbody : Component {
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool isKinematic;
		public bool useGravity = true;
		public float mass = 1f;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }

		public void MovePosition(Vector3 position) {
			transform.position = position;
		}

		// Applied to velocity at once: Force and Acceleration over one fixed step, Impulse and
		// VelocityChange whole; Force and Impulse divided by mass.
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) {
			if (isKinematic) {
				return;
			}
			float scale = mode == ForceMode.Force || mode == ForceMode.Acceleration ? Time.fixedDeltaTime : 1f;
			if (mode == ForceMode.Force || mode == ForceMode.Impulse) {
				scale /= mass;
			}
			velocity += force * scale;
		}

		// A push away from the explosion, falling off linearly to nothing at the radius; the
		// explosion is taken as upwardsModifier lower than its position.
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force) {
			Vector3 from = explosionPosition - Vector3.up * upwardsModifier;
			Vector3 offset = position - from;
			float distance = (position - explosionPosition).magnitude;
			if (explosionRadius > 0f && distance > explosionRadius) {
				return;
			}
			float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
			AddForce(offset.normalized * explosionForce * falloff, mode);
		}
	}

	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;
	}

	// A contact the host hands to OnCollisionEnter/Exit (through GameObject.SendMessage). Unity
	// makes these; here the host sets collider and relativeVelocity.
	public class Collision {
		public Collider collider { get; set; }
		public Vector3 relativeVelocity { get; set; }

		public GameObject gameObject { get { return collider == null ? null : collider.gameObject; } }

		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public class Renderer : Component {
		public bool enabled = true;
		private Material _material;

		// Each renderer has its own material (copied with the renderer by Instantiate).
		public Material material {
			get {
				if (_material == null) {
					_material = new Material();
				}
				return _material;
			}
			set { _material = value; }
		}

		public Material sharedMaterial { get { return material; } set { material = value; } }
	}

	public class MeshRenderer : Renderer {
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1f;
		public bool mute;
		public bool loop;
		private bool _playing;

		// Nothing is heard and clips have no length: a source plays from Play() until Stop().
		public bool isPlaying { get { return _playing; } }

		public void Play() {
			_playing = clip != null;
		}

		public void Stop() {
			_playing = false;
		}

		public void PlayOneShot(AudioClip clip) {
		}

		public void PlayOneShot(AudioClip clip, float volumeScale) {
		}
	}

	// ---- assets (blank: art is missing) ----

	public class Material : Object {
		public Color color = Color.white;
		public Texture mainTexture;
	}

	public class Texture : Object {
	}

	public class Sprite : Object {
	}

	public class AudioClip : Object {
	}

	public class TextAsset : Object {
		private readonly byte[] _bytes;

		public TextAsset() : this(new byte[0]) {
		}

		internal TextAsset(byte[] bytes) {
			_bytes = bytes;
		}

		public byte[] bytes { get { return (byte[])_bytes.Clone(); } }

		// UTF-8, without a byte order mark.
		public string text {
			get {
				string s = Encoding.UTF8.GetString(_bytes);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}

		public override string ToString() {
			return text;
		}
	}

	// ---- layers ----

	// The project's layers, as the scripts name them (built-in ones 0-5, the game's from 8).
	public struct LayerMask {
		private static readonly string[] _names = {
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"Ball", "GhostBall", "Pin", "Ground", "Obstacle",
		};

		public static int NameToLayer(string layerName) {
			return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(_names, layerName);
		}

		public static string LayerToName(int layer) {
			return layer >= 0 && layer < _names.Length ? _names[layer] : "";
		}
	}

	// ---- attributes ----

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute {
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute {
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HeaderAttribute : Attribute {
		public readonly string header;

		public HeaderAttribute(string header) {
			this.header = header;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute {
		public readonly float min;
		public readonly float max;

		public RangeAttribute(float min, float max) {
			this.min = min;
			this.max = max;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class TooltipAttribute : Attribute {
		public readonly string tooltip;

		public TooltipAttribute(string tooltip) {
			this.tooltip = tooltip;
		}
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class SpaceAttribute : Attribute {
		public readonly float height;

		public SpaceAttribute() : this(8f) {
		}

		public SpaceAttribute(float height) {
			this.height = height;
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute {
		public Type m_Type0;
		public Type m_Type1;
		public Type m_Type2;

		public RequireComponent(Type requiredComponent) {
			m_Type0 = requiredComponent;
		}

		public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) {
			m_Type1 = requiredComponent2;
		}

		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2) {
			m_Type2 = requiredComponent3;
		}
	}
}
