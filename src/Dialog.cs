/*
 * Plays voice lines one at a time. m_source holds the line last started, and while it is non-null,
 * queued cues wait in a first-in-first-out list. Update clears m_source once that line stops. It
 * then starts the next queued cue, or, with nothing queued, counts down to a random filler line.
 */
using System.Collections.Generic;
using UnityEngine;

public class Dialog : MonoBehaviour {

	[SerializeField] AudioCue m_soundDialogRandom;

	AudioSource m_source = null;

	[SerializeField] float m_randTimeMin = 60.0f;
	[SerializeField] float m_randTimeMax = 240.0f;

	List<AudioCue> m_queuedTracks = new List<AudioCue>();

	float m_timer = 0.0f;

	public void Play(AudioCue cue) {
		if (cue != null) {
			m_source = SystemAudio.Play(cue);
		}
	}

	public void PlayQueued(AudioCue cue) {
		if (m_source != null) {
			m_queuedTracks.Add(cue);
		} else {
			Play(cue);
		}
	}

	public void PlayIfSilent(AudioCue cue) {
		if (m_source == null) {
			Play(cue);
		}
	}

	public void SkipDialog() {
		if (m_source != null) {
			m_source.Stop();
		}
	}

	public bool IsPlaying() {
		return (m_source != null);
	}
	
	void Start () {
		m_timer = Random.Range(m_randTimeMin, m_randTimeMax);
	}

	void Update () {
		if (m_source != null && m_source.isPlaying == false) {
			m_source = null;
		}

		if (m_source == null) {
			if (m_queuedTracks.Count > 0) {
				m_source = SystemAudio.Play(m_queuedTracks[0]);

				m_queuedTracks.RemoveAt(0);
			} else {
				m_timer -= Time.deltaTime;
				if (m_timer <= 0.0f) {
					// Filler lines are not stored in m_source, so they never hold back queued or
					// hit lines.
					SystemAudio.Play(m_soundDialogRandom);
					m_timer = Random.Range(m_randTimeMin, m_randTimeMax);
				}

			}
		}
	}
}
