/*
 * Finds what a moving damage source struck between two points and delivers the hit. GetHitObject
 * casts a ray over the segment and picks the nearest root object that is neither the source nor
 * this object. DoDamage packs that hit into a DamageHitInfo, sends OnHit to this object, then
 * passes it to the target's Health or sends the target OnDamaged. In continuous mode, Update
 * sweeps from last frame's position to the current one.
 */
using UnityEngine;

/// <summary>
/// Carries one hit from Damage to Health and to message receivers; Health sets m_healthLost when
/// the hull takes any damage.
/// </summary>
public class DamageHitInfo {
	public float m_damage = 0.0f;
	public Vector3 m_direction = Vector2.zero;
	public Vector3 m_position = Vector2.zero;
	public Vector3 m_normal = Vector2.zero;
	public Transform m_source = null;
	public Transform m_target = null;
	public bool m_healthLost = false;
	public bool m_bypassShields = false;
}

public class Damage : MonoBehaviour {

	public System.Action<Vector3, Vector3, GameObject> EventOnHit;

	[SerializeField] bool m_continuous = false;
	[SerializeField] GameObject m_hitEffectPrefab = null;
	[SerializeField] float m_damage = 1.0f;
	
	Vector3 m_lastPos = Vector3.zero;
	Transform m_source = null;
	/// <summary>
	/// Set in Start; until then it is 0 and no raycast hits anything.
	/// </summary>
	int m_hitMask = 0;

	public void SetSource(Transform source) {
		m_source = source;
	}

	public void SetDamage(float damage) {
		m_damage = damage;
	}

	/// <summary>
	/// Multiplies the current value, so repeated calls compound: 1 × 2 × 1.5 gives 3.
	/// </summary>
	public void SetDamageMult(float mult) {
		m_damage *= mult;
	}

	public Transform GetHitObject(Vector3 startPos, Vector3 endPos, ref Vector3 closestNormal, ref Vector3 closestHitPos) {
		Vector3 delta = endPos - startPos;
		float magnitude = delta.magnitude;
		delta.Normalize();
		RaycastHit[] hits = Physics.RaycastAll(startPos, delta, magnitude, m_hitMask);

		float closest = float.MaxValue;
		Transform closestBody = null;

		foreach (RaycastHit hit in hits) {
			Transform root = hit.transform;
			// Climbs to the topmost transform so that a hit on any child collider counts against
			// the whole body.
			while (root.parent != null) {
				root = root.parent;
			}

			if (root != m_source && root != transform && hit.distance < closest) {
				closest = hit.distance;

				closestNormal = hit.normal;
				closestHitPos = hit.point;
				closestBody = root;
			}
		}
		return closestBody;
	}

	public void DoDamage(Vector3 startPos, Vector3 endPos) {
		Vector3 delta = endPos - startPos;
		float magnitude = delta.magnitude;
		delta.Normalize();

		Vector3 closestNormal = Vector3.zero;
		Vector3 closestHitPos = Vector3.zero;

		Transform closestBody = GetHitObject(startPos, endPos, ref closestNormal, ref closestHitPos);

		if (closestBody != null) {
			DamageHitInfo info = new DamageHitInfo {
				m_damage = m_damage,
				m_direction = delta,
				m_normal = closestNormal,
				m_source = m_source,
				m_position = closestHitPos,
				m_target = closestBody,
			};
			// OnHit reaches this object first, so a Missile on it stops and explodes before the
			// target reacts.
			SendMessage("OnHit", info, SendMessageOptions.DontRequireReceiver);
			Health health = closestBody.GetComponent<Health>();
			if (health != null) {
				health.TakeDamage(info);
			} else {
				closestBody.SendMessage("OnDamaged", info, SendMessageOptions.DontRequireReceiver);
			}
			if (m_hitEffectPrefab) {
				Instantiate(m_hitEffectPrefab, closestHitPos, Quaternion.LookRotation(closestNormal));
			}
		}
	}

	void Start() {
		m_hitMask = (1 << LayerMask.NameToLayer("Hitable")) | (1 << LayerMask.NameToLayer("Default"));
		m_lastPos = transform.position;
	}

	void Update () {
		if (m_continuous) {
			// Sweeping from last frame's position tests the whole path travelled, not just the
			// current point.
			DoDamage(m_lastPos, transform.position);

			m_lastPos = transform.position;
		}
	}
}
