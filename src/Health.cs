/*
 * Tracks hull health and a shield that runs on power. Each frame it caps the child Power at
 * current health. While the shield is up, powered and alive, it sets the shield system's drain and
 * loops a hum. TakeDamage lets a powered shield absorb damage by spending power and applies the
 * rest to health. It then sends OnKilled or OnDamaged to this object and plays a voice line.
 */
using UnityEngine;

public class Health : MonoBehaviour {

	[SerializeField] float m_maxHealth = 100.0f;

	[SerializeField] AudioCue m_soundHitShield;
	[SerializeField] AudioCue m_soundHitHull;
	[SerializeField] AudioCue m_soundShieldActiveLoop;
	[SerializeField] AudioCue m_soundDialogHit;
	[SerializeField] AudioCue m_soundDialogDead;

	[SerializeField] GameObject m_shieldVisuals;

	[SerializeField] float m_damageToPowerMultiplierMin = 0.5f;
	[SerializeField] float m_damageToPowerMultiplierMax = 7.5f;

	[SerializeField] float m_shieldActivePowerDrain = 2.5f;
	[SerializeField] float m_minPowerForShield = 0.1f;

	float m_health = 0.0f;

	bool m_shieldUp = false;
	Power m_power;
	bool m_alive = true;
	bool m_isPlayer = false;
	AudioSource m_audioLoopShield = null;

	public float GetMaxHealth() {
		return m_maxHealth;
	}

	public float GetHealth() {
		return m_health;
	}

	public float GetHealthRatio() {
		return m_health / m_maxHealth;
	}

	public bool GetAlive() {
		return m_alive;
	}
	public bool GetDead() {
		return (m_alive == false);
	}

	public void SetShieldUp(bool shieldup) {
		m_shieldUp = shieldup;
	}

	public void SetShieldUp(bool shieldup, ref string error) {
		// The error only reports low power; the shield flag is still set.
		if (m_shieldUp == false && shieldup && m_power != null && m_power.GetPercent() < m_minPowerForShield) {
			error = "No power";
		}
		m_shieldUp = shieldup;
	}

	public bool GetShieldUp() {
		return m_shieldUp;
	}

	public bool GetShieldUpAndPowered() {
		// Without a Power component the shield never counts as working.
		if (m_power == null) {
			return false;
		} else {
			return m_shieldUp && m_power.GetPercent() >= m_minPowerForShield;
		}
	}

	void Start () {
		m_health = m_maxHealth;
		m_power = GetComponentInChildren<Power>();
		m_isPlayer = (GetComponent<Player>() != null);
		
	}

	void Update () {
		if (m_power != null) {
			// Power capacity follows remaining health, so a damaged mech holds less power.
			m_power.SetMaximum(m_health);
		}

		if (GetShieldUpAndPowered() && GetAlive()) {
			m_power.GetSystem(SystemModule.Category.Shields).SetActivePowerDrain(m_shieldActivePowerDrain);

			if (m_audioLoopShield == null && m_soundShieldActiveLoop != null) {
				m_audioLoopShield = SystemAudio.Play(m_soundShieldActiveLoop);
			}
		} else {
			if (m_power != null) {
				m_power.GetSystem(SystemModule.Category.Shields).SetActivePowerDrain(0.0f);
			}
			if (m_audioLoopShield != null) {

				SystemAudio.Stop(ref m_audioLoopShield, 0.2f);
			}
		}

		if (m_shieldVisuals != null && GetAlive()) {
			m_shieldVisuals.SetActive(GetShieldUpAndPowered());
		}
	}

	public void TakeDamage(DamageHitInfo info) {
		float incomingDamage = info.m_damage;
		if (GetShieldUpAndPowered() && !info.m_bypassShields) {

			// A higher shield power level lowers the cost, from 7.5 power per damage at level 0 to
			// 0.5 at level 1. At level 0 with 30 power and 10 damage, 30 / 7.5 = 4 is absorbed and
			// 6 reaches the hull. Power then drops by min(30, 75), to 0.
			float modifier = Mathf.Lerp(m_damageToPowerMultiplierMax, m_damageToPowerMultiplierMin, m_power.GetSystem(SystemModule.Category.Shields).m_powerLevel);
			

			incomingDamage -= Mathf.Max(0.0f, m_power.m_current / modifier);

			m_power.m_current -= Mathf.Min(m_power.m_current, (info.m_damage * modifier));

			if (incomingDamage <= 0.0f) {
				SystemAudio.Play(m_soundHitShield);
			}
		}

		if (incomingDamage > 0.0f) {
			m_health -= incomingDamage;
			SystemAudio.Play(m_soundHitHull);
			info.m_healthLost = true;
		}

		if (m_health <= 0.0f) {
			// OnKilled is sent before m_alive turns false, so its receivers still see GetAlive as
			// true.
			SendMessage("OnKilled", info, SendMessageOptions.DontRequireReceiver);
			m_alive = false;
			Game.Get.GetDialog().PlayQueued(m_soundDialogDead);
		} else {
			SendMessage("OnDamaged", info, SendMessageOptions.DontRequireReceiver);
			if (info.m_healthLost) {
				// Hit lines play only when nothing is speaking, while the death line always
				// queues.
				Game.Get.GetDialog().PlayIfSilent(m_soundDialogHit);
			}
		}
	}
}
