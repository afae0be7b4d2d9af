/*
 * Keeps one indicator child per living enemy of the fighting wave. For each enemy beyond
 * m_showDistance on the horizontal plane, it turns the indicator to face that enemy; indicators
 * for nearer enemies are hidden.
 */
using System.Collections.Generic;
using UnityEngine;

public class MinimapDirections : MonoBehaviour {

	[SerializeField] GameObject m_enemyIndicatorPrefab;
	[SerializeField] float m_showDistance = 100.0f;

	void Update () {
		List<Enemy> enemies = Battle.Get.GetFightingWave().GetEnemies();

		gameObject.ResizeChildren(Battle.Get.GetFightingWave().GetEnemiesRemaining(), m_enemyIndicatorPrefab);

		// The child index advances only for living enemies, pairing the n-th living enemy with
		// child n.
		int childIndex = 0;
		for (int i = 0; i < enemies.Count; ++i) {
			if (enemies[i].GetDead() == false) {
				Transform child = gameObject.transform.GetChild(childIndex);

				Vector3 diff = (enemies[i].transform.position - transform.position);
				diff.y = 0.0f;
				if (diff.magnitude < m_showDistance) {
					child.gameObject.SetActive(false);
				} else {
					child.gameObject.SetActive(true);
					diff.Normalize();
					child.rotation = Quaternion.LookRotation(diff);
				}
				++childIndex;
			}
		}
	}
}
