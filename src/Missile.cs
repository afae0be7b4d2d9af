/*
 * Steers toward a fixed target point while a time budget lasts, then flies straight on. Update
 * turns the missile and, when m_accel is positive, updates m_velocity. FixedUpdate moves it along
 * m_velocity when accelerating and along its facing otherwise. When the sibling Damage reports a
 * hit through OnHit, the missile stops, hides, explodes and removes itself later.
 */
using UnityEngine;

public class Missile : MonoBehaviour {
	[SerializeField] float m_turnRate = 5.0f;
	[SerializeField] float m_speed = 5.0f;
	[SerializeField] float m_accel = 0.0f;
	[SerializeField] GameObject m_visuals;
	[SerializeField] GameObject m_explosion;
	[SerializeField] float m_startSpeedMult = 1.0f;
	[SerializeField] AudioCue m_soundHit;

	Vector3 m_targetPosition = Vector3.zero;
	Vector3 m_velocity = Vector3.zero;
	float m_approxTimeToTarget = 0.0f;

	public void SetTargetPosition(Vector3 targetPosition) {
		m_targetPosition = targetPosition;

		// The budget is twice the straight-line travel time: 50 units at speed 5 gives 20 seconds
		// of homing. It is measured from the current position, so set the target after the missile
		// is placed.
		m_approxTimeToTarget = ((m_targetPosition - transform.position).magnitude / m_speed) * 2.0f;
	}

	/// <summary>
	/// Only accelerating missiles inherit the launcher's velocity; the others ignore it.
	/// </summary>
	public void SetSpawnerVelocity(Vector3 spawnerVelocity) {
		if (m_accel > 0) {
			m_velocity = (transform.forward * m_speed * m_startSpeedMult) + spawnerVelocity;
		}
	}

	void Awake() {
		if (m_accel > 0) {
			m_velocity = transform.forward * m_speed * m_startSpeedMult;
		}
	}

	void Update () {
		m_approxTimeToTarget -= Time.deltaTime;
		if (m_approxTimeToTarget > 0.0f) {
			Vector3 dir = m_targetPosition - transform.position;
			dir.Normalize();

			if (m_accel > 0) {
				m_velocity = Util.AccelerateWithDampening(m_velocity, dir, m_speed, m_accel, Time.deltaTime);
			}

			Quaternion desiredRotation = Quaternion.LookRotation(dir);
			transform.rotation = Quaternion.Lerp(transform.rotation, desiredRotation, m_turnRate * Time.deltaTime);
		} else {
			if (m_accel > 0) {
				m_velocity = Util.AccelerateWithDampening(m_velocity, m_velocity.normalized, m_speed, m_accel, Time.deltaTime);
			}
		}		
	}

	void FixedUpdate() {
		if (m_accel > 0) {
			transform.position += m_velocity * Time.fixedDeltaTime;
		} else {
			transform.position += transform.forward * m_speed * Time.fixedDeltaTime;
		}
	}

	void OnHit(DamageHitInfo info) {
		// Disabling Damage and this script stops further hits, steering and movement, and the
		// object is destroyed four seconds later.
		GetComponent<Damage>().enabled = false;
		enabled = false;
		m_visuals.SetActive(false);
		if (m_explosion) {
			Instantiate(m_explosion, info.m_position, Quaternion.identity);
		}

		SystemAudio.Play(m_soundHit, transform);
		
		Invoke("DestroySelf", 4.0f);
	}

	void DestroySelf() {
		Destroy(gameObject);
	}
}
