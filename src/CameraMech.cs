/*
 * Each frame sets the camera's local position to its starting one plus the Shake offset.
 */
using UnityEngine;

public class CameraMech : MonoBehaviour {
	Shake m_shake;
	Vector3 m_position = Vector3.zero;
		
	void Awake() {
		m_shake = GetComponent<Shake>();
		m_position = transform.localPosition;
	}

	void Start () {
	}
	
	void Update () {
		transform.localPosition = m_position + m_shake.GetOffset();
	}
}
