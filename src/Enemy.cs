/*
 * Drives an enemy mech toward the player and fires on it. Each frame a sight ray picks a heading:
 * straight at the player when the line is clear, otherwise toward the next NavMesh path corner.
 * The sign of a cross product turns that heading into a turn direction for Movement. With a clear
 * line it brakes and fires: missiles first, then a machine gun that alternates between random
 * cooldowns and bursts. On death it deactivates and scatters debris.
 */
using UnityEngine;
using UnityEngine.AI;

public class Enemy : MonoBehaviour {

	[SerializeField] Health m_health;
	[SerializeField] NavMeshAgent m_navMeshAgent;
	[SerializeField] Movement m_movement;
	[SerializeField] Weaponry m_weaponry;
	[SerializeField] Transform m_sightOrigin;
	[SerializeField] LayerMask m_sightTestMask;
	[SerializeField] GameObject m_deathEffect;
	[SerializeField] GameObject[] m_gibs;
	[SerializeField] int m_gibSpawnCountMin = 5;
	[SerializeField] int m_gibSpawnCountMax = 8;
	[SerializeField] MinMaxRange m_machineGunCooldownDuration;
	[SerializeField] MinMaxRange m_machineGunBurstDuration;
	Player m_targetPlayer;
	NavMeshPath m_path;
	float m_machineGunBurst = 0.0f;
	float m_machineGunCooldown = 0.0f;

	public bool GetDead() {
		return m_health.GetDead();
	}

	void Awake() {
		m_targetPlayer = FindObjectOfType<Player>();
		m_path = new NavMeshPath();
		m_machineGunCooldown = m_machineGunCooldownDuration.GetRandom();
	}
	
	void Update () {
		if (GetDead()) {
			return;
		}
		// Aims three units above the player's origin, and the sight ray must reach that point
		// unblocked by m_sightTestMask.
		Vector3 targetPos = m_targetPlayer.transform.position + (Vector3.up * 3.0f);
		Vector3 endDiff = targetPos - m_sightOrigin.position;
		float dist = endDiff.magnitude;
		endDiff.Normalize();

		bool foundLOS = false;
		// Stays Vector3.forward when there is neither a clear line nor a usable path.
		Vector3 nextPos = Vector3.forward;
		if (Physics.Raycast(m_sightOrigin.position, endDiff, dist, m_sightTestMask) == false) {
			nextPos = endDiff;
			foundLOS = true;
		}

		if (foundLOS == false) {
			if (m_navMeshAgent.CalculatePath(m_targetPlayer.transform.position, m_path)) {
				// corners[0] is the path start near the agent, so corners[1] is the next point to
				// steer toward.
				if (m_path.corners.Length > 1) {
					Vector3 corner = m_path.corners[1];
					nextPos = (corner - transform.position).normalized;
				}
			}
		}

		Vector3 forward = m_movement.transform.forward;
		// The up component of the cross product gives the turn direction: forward (0,0,1) with
		// nextPos (1,0,0) gives cross (0,1,0) and dot 1, so bodyRot becomes +1; within ±0.1 it
		// stays 0.
		Vector3 cross = Vector3.Cross(forward, nextPos);
		float dot = Vector3.Dot(cross, Vector3.up);
		float bodyRot = 0.0f;

		float threshold = 0.1f;
		if (dot > threshold) {
			bodyRot = 1.0f;
		} else if (dot < -threshold) {
			bodyRot = -1.0f;
		}

		if (foundLOS) {
			// With a clear line the mech brakes rather than closing in.
			if (m_movement.GetThrottle() > 0.0f) {
				m_movement.SetThrottleInput(-1.0f);
			}
			string error = null;
			float stopDot = 0.05f;
			// A fully recharged volley always fires first; otherwise each end of a cooldown draws
			// a burst length, and each end of a burst draws a new cooldown.
			if (Mathf.Abs(dot) <= stopDot) {
				if (m_weaponry.GetMissileVolleyRecharge() >= 1.0f) {
					m_weaponry.FireMissileVolley(ref error);
				} else if (m_machineGunCooldown > 0.0f) {
					m_weaponry.SetMachineGunFiring(false, ref error);
					m_machineGunCooldown -= Time.deltaTime;
					if (m_machineGunCooldown <= 0.0f) {
						m_machineGunBurst = m_machineGunBurstDuration.GetRandom();
					}
				} else if (m_machineGunBurst > 0.0f) {
					m_machineGunBurst -= Time.deltaTime;
					m_weaponry.SetMachineGunFiring(true, ref error);

					if (m_machineGunBurst <= 0.0f) {
						m_machineGunCooldown = m_machineGunCooldownDuration.GetRandom();
					}
				}
			} else {
				// Leaving the firing angle restarts the cycle with a fresh cooldown and no burst.
				m_machineGunCooldown = m_machineGunCooldownDuration.GetRandom();
				m_machineGunBurst = 0.0f;
				m_weaponry.SetMachineGunFiring(false, ref error);
			}
			if (!string.IsNullOrEmpty(error)) {
				Debug.Log("Enemy Weapon Error: " + error);
			}
		} else {
			// Without a clear line it drives forward only when roughly facing the waypoint, and
			// brakes while turning.
			if (bodyRot == 0.0f) {
				m_movement.SetThrottleInput(1.0f);
			} else if (m_movement.GetThrottle() > 0.0f) {
				m_movement.SetThrottleInput(-1.0f);
			}
		}
		m_movement.SetBodyRotateDirection(bodyRot);
	}

	void OnDamaged(DamageHitInfo info) {
	}

	void OnKilled(DamageHitInfo info) {
		gameObject.SetActive(false);
		Instantiate(m_deathEffect, transform.position + Vector3.up * 3.0f, transform.rotation);

		// The integer Random.Range excludes its maximum, so the defaults give 5 to 7 gibs.
		int gibsToSpawn = Random.Range(m_gibSpawnCountMin, m_gibSpawnCountMax);
		for (int i = 0; i < gibsToSpawn; ++i) {
			GameObject gib = Instantiate(Util.GetRandomArrayValue(m_gibs), transform.position, transform.rotation);
			Rigidbody rb = gib.GetComponent<Rigidbody>();
			// Each gib gets a random push of 15 plus an upward 15, and a random spin.
			rb.velocity = Random.onUnitSphere * 15.0f + Vector3.up * 15.0f;
			rb.angularVelocity = Random.onUnitSphere * 100.0f;
		}
	}
}
