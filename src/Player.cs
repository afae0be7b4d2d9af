/*
 * Acts as the pilot's controller. Each frame it reads keyboard and mouse, forwards turn, head and
 * throttle input to Movement, forwards trigger and shield input to Weaponry and Health, and pushes
 * power, health, weapon and target state to the HUD. While the system controls panel opened with
 * Tab exists, all pilot input is ignored, so Movement keeps its last inputs. Low life support
 * power starts a timer, and once it passes a threshold the player takes periodic shield-bypassing
 * damage. OnDamaged and OnKilled react to hits and death, shaking the camera or switching the game
 * to a lost result.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
	[Header("UI")]
	[SerializeField] private HUD m_hud = null;
	[SerializeField] private SystemControls m_poweredSystemControlsPrefab = null;
	[SerializeField] private Power m_power = null;
	[SerializeField] private Movement m_movement = null;
	[SerializeField] private Weaponry m_weaponry = null;
	[SerializeField] private Health m_health = null;

	[SerializeField] private AudioCue m_soundDialogFireMissiles = null;
	[SerializeField] private AudioCue m_soundAmbient = null;
	[SerializeField] private Shake m_cameraShake = null;

	[SerializeField] private float m_lifeSupportTimeUntilHealthLoss = 10.0f;
	[SerializeField] private float m_lifeSupportDamagePeriod = 1.0f;
	[SerializeField] private float m_lifeSupportDamage = 5.0f;

	[SerializeField] private float m_shieldHitShakeIntensity = 0.01f;
	[SerializeField] private float m_shieldHitShakeDuration = 0.2f;
	[SerializeField] private float m_healthHitShakeIntensity = 0.02f;
	[SerializeField] private float m_healthHitShakeDuration = 0.2f;

	[SerializeField] private bool m_mouseLook = true;
	[SerializeField] private float m_mouseLookMin = 0.1f;
	[SerializeField] private float m_mouseLookMax = 0.3f;

	private SystemControls m_poweredSystemControls;
	private SystemModule m_intelSystem;

	/// <summary>
	/// Seconds spent with low life support. The value is capped at m_lifeSupportTimeUntilHealthLoss
	/// and falls back toward 0 while power is restored.
	/// </summary>
	private float m_timeWithoutLifeSupport;

	private Camera m_camera;

	public Power GetPower()
	{
		return m_power;
	}

	public HUD GetHud()
	{
		return m_hud;
	}

	public Shake GetCameraShake()
	{
		return m_cameraShake;
	}

	private void Awake()
	{
		// The serialized HUD is replaced by whichever HUD is in the scene. m_power must already be
		// assigned here because GetSystem is called on it.
		m_hud = FindObjectOfType<HUD>();
		m_hud.SetPlayer(this);
		m_intelSystem = m_power.GetSystem(SystemModule.Category.Intel);
		m_health = GetComponent<Health>();
		m_camera = GetComponentInChildren<Camera>();
		m_weaponry.SetCamera(m_camera);
	}

	private void Start()
	{
		FindObjectOfType<Battle>().SetPlayer(this);

		m_soundAmbient.Play();
	}

	private void Update()
	{
		m_hud.SetPower(m_power.GetDirection(), m_power.GetPercent(), m_health.GetHealthRatio());
		m_hud.SetMinimap(m_intelSystem.m_powerLevel > 0);
		m_hud.SetMissile(m_weaponry.GetMissileVolleyRecharge());
		m_hud.SetMachineGun(m_weaponry.GetMachineGunRPM());
		m_hud.SetHealth(m_health.GetHealthRatio());
		// The panel field stays set until the spawned controls object is destroyed, after which
		// Unity's null check reports it as null again.
		m_hud.SetSystemControlsVisible(m_poweredSystemControls != null);

		if (Input.GetKeyDown(KeyCode.Tab))
		{
			ShowMechSystemControls();
		}

		// The setters are skipped while the panel is open, so Movement keeps applying whatever
		// inputs it last received.
		if (m_poweredSystemControls == null)
		{
			// Shared
			float bodyRotateInput = Input.GetAxis("Turn");
			float headRotateInput = Input.GetAxis("HeadTurn");
			float throttleInput = Input.GetAxis("Throttle");

			// Mouse look replaces the HeadTurn axis. The mouse x at 0.75 of the viewport gives an
			// offset of 0.25, which with min 0.1 and max 0.3 becomes a head input of 0.75. Offsets
			// within 0.1 of centre give 0, offsets past 0.3 give full speed, and the left half is
			// negated.
			if (m_mouseLook)
			{
				float x = m_camera.ScreenToViewportPoint(Input.mousePosition).x;
				x -= 0.5f;
				headRotateInput = Mathf.InverseLerp(m_mouseLookMin, m_mouseLookMax, Mathf.Abs(x));
				if (x < 0)
				{
					headRotateInput = -headRotateInput;
				}
				m_hud.SetMouseLookAmount(headRotateInput);
			}

			m_movement.SetBodyRotateDirection(bodyRotateInput);
			m_movement.SetHeadRotateDirection(headRotateInput);
			m_movement.SetThrottleInput(throttleInput);

			Vector3 target = Vector3.zero;
			Transform crosshairTarget = m_weaponry.GetCrosshairTargetMouse(ref target, m_camera);

			float crosshairTargetDistance = 0.0f;
			float crosshairTargetHealth = 0.0f;
			// Hits on anything that is not part of an Enemy are cleared, so the HUD only shows a
			// target for enemies.
			if (crosshairTarget)
			{
				crosshairTargetDistance = Vector3.Distance(target, m_weaponry.transform.position);
				Enemy enemy = crosshairTarget.GetComponentInParent<Enemy>();
				if (enemy)
				{
					Health enemyHealth = enemy.GetComponent<Health>();
					if (enemyHealth)
					{
						crosshairTargetHealth = enemyHealth.GetHealthRatio();
					}
				}
				else
				{
					crosshairTarget = null;
				}
			}
			m_hud.SetTarget(crosshairTarget != null, crosshairTargetDistance, crosshairTargetHealth);

			string warning = null;
			// Firing state is sent every frame with the held button, but a warning is printed only
			// on the press frame, so the console gets one line per click.
			m_weaponry.SetMachineGunFiring(Input.GetMouseButton(0), ref warning);

			if (Input.GetMouseButtonDown(0))
			{
				if (!string.IsNullOrEmpty(warning))
				{
					m_hud.DisplayConsole("TS" + Time.frameCount + " - ERROR - WEAPONS SYSTEMS - " + warning);
				}
			}

			if (Input.GetMouseButtonDown(1))
			{
				string missileWarning = null;
				m_weaponry.FireMissileVolley(ref missileWarning);

				if (!string.IsNullOrEmpty(missileWarning))
				{
					m_hud.DisplayConsole("TS" + Time.frameCount + " - ERROR - WEAPONS SYSTEMS - " + missileWarning);
				}

				// The missile voice line is requested on every right click, whether or not a
				// warning came back.
				Game.Get.GetDialog().PlayIfSilent(m_soundDialogFireMissiles);
			}

			// Shields stay up only while Space is held, and are lowered on every frame it is not.
			if (Input.GetKey(KeyCode.Space))
			{
				string shieldWarning = null;
				m_health.SetShieldUp(true, ref shieldWarning);

				if (!string.IsNullOrEmpty(shieldWarning))
				{
					m_hud.DisplayConsole("TS" + Time.frameCount + " - ERROR - SHIELD SYSTEMS - " + shieldWarning);
				}
			}
			else
			{
				m_health.SetShieldUp(false);
			}
		}

		// Example with a 10 s threshold: after 15 s at low power the timer sits at 10. Restoring
		// power then takes 10 s to bring it back to 0, and losing power again before that resumes
		// damage sooner.
		if (m_power.GetSystem(SystemModule.Category.LifeSupport).m_powerLevel < 0.5f)
		{
			m_timeWithoutLifeSupport += Time.deltaTime;

			if (m_timeWithoutLifeSupport > m_lifeSupportTimeUntilHealthLoss)
			{
				m_timeWithoutLifeSupport = m_lifeSupportTimeUntilHealthLoss;

				if (Util.GetTimeIncrementPassed(m_lifeSupportDamagePeriod))
				{
					m_hud.DisplayConsole("TS" + Time.frameCount + " - ERROR - LIFE SUPPORT CRITICAL");
					m_health.TakeDamage(new DamageHitInfo
					{
						m_damage = m_lifeSupportDamage,
						m_source = transform,
						m_target = transform,
						m_bypassShields = true
					});
				}
			}
		}
		else
		{
			m_timeWithoutLifeSupport -= Time.deltaTime;
			m_timeWithoutLifeSupport = Mathf.Max(0.0f, m_timeWithoutLifeSupport);
		}
	}

	private void ShowMechSystemControls()
	{
		if (m_poweredSystemControls != null)
		{
			return;
		}

		m_poweredSystemControls = Instantiate(m_poweredSystemControlsPrefab);
		m_poweredSystemControls.SetPlayer(this);
	}

	private void OnDamaged(DamageHitInfo info)
	{
		// Self-inflicted damage, such as from life support, reports a centred hit to the HUD and
		// causes no camera shake.
		if (info.m_source == transform)
		{
			m_hud.OnDamaged(0.0f, info.m_healthLost);
		}
		else
		{
			Vector3 forward = m_movement.GetHeadDirection();
			Vector3 toEnemy = (info.m_source.position - transform.position).normalized;
			float angle = Vector3.SignedAngle(toEnemy, forward, Vector3.up);
			while (angle > 180.0f)
			{
				angle -= 360.0f;
			}

			float hud = 0.0f;
			if (angle < -50.0f)
			{
				hud = 1.0f;
			}
			if (angle > 50.0f)
			{
				hud = -1.0f;
			}
			m_hud.OnDamaged(hud, info.m_healthLost);
			if (info.m_healthLost)
			{
				// The shake strength scales with damage: 0.02 per point times 5 damage gives 0.1.
				m_cameraShake.StartShake(m_healthHitShakeIntensity * info.m_damage, m_healthHitShakeDuration);
			}
			else
			{
				m_cameraShake.StartShake(m_shieldHitShakeIntensity * info.m_damage, m_shieldHitShakeDuration);
			}
		}
	}

	private void OnKilled(DamageHitInfo info)
	{
		// The result must be stored before the state change, because the result screen reads it in
		// its Awake.
		Game.Get.SetBattleResult(Game.BattleResult.Lose);
		Game.Get.SetState(Game.State.Result);
	}
}
