/*
 * Shakes the camera: StartShake sets a strength and a duration, and GetOffset returns a random
 * offset of up to that strength, dying away linearly over the duration and zero when not shaking.
 * A weaker shake does not cut short a stronger one that is still running.
 */
using UnityEngine;

public class Shake : MonoBehaviour {
	float m_intensity = 0.0f;
	float m_duration = 0.0f;
	float m_startTime = 0.0f;

	public void StartShake(float intensity, float duration) {
		if (intensity >= GetIntensity()) {
			m_intensity = intensity;
			m_duration = duration;
			m_startTime = Time.time;
		}
	}

	public Vector3 GetOffset() {
		return Random.onUnitSphere * Random.Range(0.0f, GetIntensity());
	}

	float GetIntensity() {
		if (m_duration <= 0.0f) {
			return 0.0f;
		}
		return m_intensity * Mathf.Clamp01(1.0f - (Time.time - m_startTime) / m_duration);
	}
}
