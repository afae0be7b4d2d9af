/*
 * Plays AudioCues and owns their sources. Each cue gets its own AudioSource, on this object or on
 * a given transform, at the cue's volume times the volume of its type. A looping sound effect
 * played without a transform gets an object of its own in the current scene, so it ends when that
 * scene unloads. Finished one-shot sources are removed, Stop fades a source out before removing
 * it, and PlayMusic keeps one music track, faded in. The first instance survives scene loads.
 */
using System.Collections.Generic;
using UnityEngine;

public class SystemAudio : SingletonAuto<SystemAudio> {
	class PlayingCue {
		public AudioSource m_source;
		public AudioCue m_cue;
		public GameObject m_sceneOwner;
		public float m_fade = 1.0f;
		public float m_fadeRate = 0.0f;
	}

	List<PlayingCue> m_playing = new List<PlayingCue>();
	Dictionary<AudioCue.eAudioType, float> m_volumes = new Dictionary<AudioCue.eAudioType, float>();
	AudioSource m_music = null;

	public static AudioSource Play(AudioCue cue) {
		return Play(cue, null);
	}

	public static AudioSource Play(AudioCue cue, Transform parent) {
		if (cue == null) {
			return null;
		}
		return Get.StartCue(cue, parent, 1.0f, 0.0f);
	}

	/// <summary>
	/// The caller's reference is cleared at once, while the source fades out over fadeTime.
	/// </summary>
	public static void Stop(ref AudioSource source, float fadeTime) {
		Get.FadeOut(source, fadeTime);
		source = null;
	}

	public static void SetVolume(AudioCue.eAudioType type, float volume) {
		SystemAudio audio = Get;
		audio.m_volumes[type] = volume;
		foreach (PlayingCue playing in audio.m_playing) {
			audio.ApplyVolume(playing);
		}
	}

	/// <summary>
	/// Fades the current track out and the new one in over fadeTime.
	/// </summary>
	public static void PlayMusic(AudioCue cue, float fadeTime) {
		SystemAudio audio = Get;
		audio.FadeOut(audio.m_music, fadeTime);
		audio.m_music = null;
		if (cue != null) {
			audio.m_music = fadeTime > 0.0f ? audio.StartCue(cue, null, 0.0f, 1.0f / fadeTime) : audio.StartCue(cue, null, 1.0f, 0.0f);
		}
	}

	void Awake() {
		SetSingleton();
		DontDestroyOnLoad(gameObject);
	}

	void Update() {
		for (int i = m_playing.Count - 1; i >= 0; --i) {
			PlayingCue playing = m_playing[i];
			playing.m_fade = Mathf.Clamp01(playing.m_fade + playing.m_fadeRate * Time.deltaTime);
			if (playing.m_source == null || !playing.m_source.isPlaying || playing.m_fade <= 0.0f) {
				Remove(playing);
			} else {
				ApplyVolume(playing);
			}
		}
	}

	AudioSource StartCue(AudioCue cue, Transform parent, float fade, float fadeRate) {
		GameObject sceneOwner = null;
		if (parent == null && cue.GetLoop() && cue.GetAudioType() == AudioCue.eAudioType.Sfx) {
			sceneOwner = new GameObject(cue.name);
			parent = sceneOwner.transform;
		}
		GameObject owner = parent != null ? parent.gameObject : gameObject;
		AudioSource source = owner.AddComponent<AudioSource>();
		source.clip = cue.GetRandomClip();
		source.loop = cue.GetLoop();
		PlayingCue playing = new PlayingCue { m_source = source, m_cue = cue, m_sceneOwner = sceneOwner, m_fade = fade, m_fadeRate = fadeRate };
		m_playing.Add(playing);
		ApplyVolume(playing);
		source.Play();
		return source;
	}

	void FadeOut(AudioSource source, float fadeTime) {
		PlayingCue playing = m_playing.Find(p => p.m_source == source);
		if (playing == null) {
			return;
		}
		if (fadeTime > 0.0f) {
			playing.m_fadeRate = -1.0f / fadeTime;
		} else {
			Remove(playing);
		}
	}

	void Remove(PlayingCue playing) {
		if (playing.m_source != null) {
			playing.m_source.Stop();
			Destroy(playing.m_sceneOwner != null ? playing.m_sceneOwner : (Object)playing.m_source);
		}
		m_playing.Remove(playing);
	}

	void ApplyVolume(PlayingCue playing) {
		float typeVolume;
		if (!m_volumes.TryGetValue(playing.m_cue.GetAudioType(), out typeVolume)) {
			typeVolume = 1.0f;
		}
		playing.m_source.volume = playing.m_cue.GetVolume() * typeVolume * playing.m_fade;
	}
}
