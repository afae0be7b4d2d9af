/*
 * Spawns one enemy per marker at the nearest NavMesh point and queues the wave's dialog. Each
 * frame it recounts living enemies, so IsComplete turns true once all of them are dead.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class EnemyWave : MonoBehaviour {

	[SerializeField] Enemy m_enemyPrefab;
	[SerializeField] Transform[] m_enemyPositions;
	[SerializeField] float m_spawnRadius = 150.0f;
	[SerializeField] AudioCue m_dialog;
	List<Enemy> m_enemies = new List<Enemy>();
	int m_remainingEnemies = 0;

	public bool IsComplete() {
		return m_remainingEnemies == 0;
	}

	public int GetEnemiesRemaining() {
		return m_remainingEnemies;
	}

	public List<Enemy> GetEnemies() {
		return m_enemies;
	}
	
	void Awake () {
		for (int i = 0; i < m_enemyPositions.Length; ++i) {
			NavMeshHit hit;
			// A float.MaxValue search radius accepts a NavMesh point at any distance from the
			// marker.
			NavMesh.SamplePosition(m_enemyPositions[i].transform.position, out hit, float.MaxValue, 1);
			Vector3 spawnPos = hit.position;
			m_enemies.Add(Instantiate(m_enemyPrefab, spawnPos, m_enemyPositions[i].transform.rotation));
		}
		// Starts at the spawn count so the wave does not read as complete before its first Update.
		m_remainingEnemies = m_enemyPositions.Length;

		if (m_dialog != null) {
			Game.Get.GetDialog().PlayQueued(m_dialog);
		}
	}
	
	void Update () {
		m_remainingEnemies = 0;

		foreach (Enemy enemy in m_enemies) {
			if (enemy.GetDead() == false) {
				++m_remainingEnemies;
			}
		}
	}
}
