using UnityEngine;

/// <summary>
/// Plays effects and the background music through two AudioSources on a scene-persistent object
/// made on first use. While muted nothing plays; the music set meanwhile starts when unmuted.
/// </summary>
public class SoundManager : MonoBehaviour {

	private static SoundManager _instance = null;
	private static SoundManager Instance {
		get {
			if (_instance == null) {
				GameObject go = new GameObject ("SoundManager");
				_instance = go.AddComponent<SoundManager> ();
				DontDestroyOnLoad (go);
			}

			return _instance;
		}
	}

	/// <summary>
	/// Static so PlayerInfo can set it from the save before any sound object exists.
	/// </summary>
	private static bool _isMute = false;

	private AudioSource _effect;
	private AudioSource _bgm;

	void Awake() {
		_effect = gameObject.AddComponent<AudioSource> ();
		_bgm = gameObject.AddComponent<AudioSource> ();
		_bgm.loop = true;
	}

	/// <summary>
	/// 효과음. Clips overlap, so a click does not cut the one before it.
	/// </summary>
	public static void PlaySound(AudioClip clip, float volume = 1f) {
		if (_isMute || clip == null) {
			return;
		}

		Instance._effect.PlayOneShot (clip, volume);
	}

	/// <summary>
	/// 배경음. The clip already playing goes on without a restart, so a scene that reloads with the
	/// same music does not cut it; a null clip stops the music.
	/// </summary>
	public static void PlayBGM(AudioClip clip) {
		AudioSource bgm = Instance._bgm;

		if (clip != null && bgm.clip == clip && bgm.isPlaying) {
			return;
		}

		bgm.Stop ();
		bgm.clip = clip;

		if (clip != null && !_isMute) {
			bgm.Play ();
		}
	}

	public static void SetMute(bool isMute) {
		_isMute = isMute;

		if (_instance == null) {
			return;
		}

		if (_isMute) {
			_instance._effect.Stop ();
			_instance._bgm.Stop ();
		} else if (_instance._bgm.clip != null && !_instance._bgm.isPlaying) {
			_instance._bgm.Play ();
		}
	}
}
