/*
 * Plays a spawn sound attached to this object and destroys the object once m_destroyAfterTime
 * passes; a value of zero or less keeps it forever.
 */
using UnityEngine;

public class Effect : MonoBehaviour {
	[SerializeField] float m_destroyAfterTime;
	[SerializeField] AudioCue m_soundOnSpawn;
	float m_timer = 0.0f;

	void Start () {
		SystemAudio.Play(m_soundOnSpawn, transform);
	}

	void Update () {
		m_timer += Time.deltaTime;
		if (m_destroyAfterTime > 0 && m_timer > m_destroyAfterTime) {
			Destroy(gameObject);
		}
	}
}
