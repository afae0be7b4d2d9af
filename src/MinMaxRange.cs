/*
 * A serializable range; GetRandom draws a value between its min and max.
 */
using UnityEngine;

[System.Serializable]
public struct MinMaxRange {
	public float m_min;
	public float m_max;

	public float GetRandom() {
		return Random.Range(m_min, m_max);
	}
}
