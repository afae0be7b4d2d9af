/*
 * One sound: its clips, of which one is picked at random each time it plays, its volume, whether
 * it loops, and whether it is music or a sound effect. Play hands it to SystemAudio.
 */
using UnityEngine;

public class AudioCue : ScriptableObject {
	public enum eAudioType {
		Music,
		Sfx,
	}

	[SerializeField] AudioClip[] m_clips = null;
	[SerializeField] float m_volume = 1.0f;
	[SerializeField] bool m_loop = false;
	[SerializeField] eAudioType m_type = eAudioType.Sfx;

	public AudioClip GetRandomClip() {
		return Util.GetRandomArrayValue(m_clips);
	}

	public float GetVolume() {
		return m_volume;
	}

	public bool GetLoop() {
		return m_loop;
	}

	public eAudioType GetAudioType() {
		return m_type;
	}

	public AudioSource Play() {
		return SystemAudio.Play(this);
	}
}
