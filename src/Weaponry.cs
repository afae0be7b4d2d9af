/*
 * MonoBehaviour running a machine gun and a missile volley, with all timed work done in Update.
 * SetMachineGunFiring flips a firing flag and FireMissileVolley picks a target by raycast and
 * queues a volley; Update then recharges the volley at the weapons system's power level, spawns
 * queued missiles one per delay, fires gun shots at a power-scaled RPM, sets the weapons power
 * drain and turns the gun barrels. Aim follows the mouse through m_camera once SetCamera has
 * supplied one, otherwise the crosshair transform's forward axis. m_power supplies both the
 * current charge checked before firing and the weapons system level.
 */
using System;
using UnityEngine;

public class Weaponry : MonoBehaviour
{
	[SerializeField] private float m_machineGunAccuracyAngle = 5.0f;
	[SerializeField] private float m_machineGunRPMMinimum = 180.0f;
	[SerializeField] private float m_machineGunRPMMaximum = 600.0f;
	[SerializeField] private float m_machineGunPowerUse = 25.0f;
	[SerializeField] private Power m_power;
	[SerializeField] private Transform m_crosshairTransform;
	/// <summary>
	/// One tracer every this many shots, counted down by m_machineGunTracer.
	/// </summary>
	[SerializeField] private int m_machineGunTracerInterval = 30;
	[Header("Machine Gun")]
	[SerializeField] private Damage m_machineGunDamage;
	[SerializeField] private AudioCue m_machineGunShootSound;
	[SerializeField] private GameObject m_machineGunTracerPrefab;
	
	[Header("Missile Volley")]
	[SerializeField] private float m_missileVolleyRechargeDuration = 10.0f;
	[SerializeField] private float m_missileVolleyPowerUse = 20.0f;
	[SerializeField] private Vector3 m_missileAimRandomness = new Vector3(30.0f,30.0f,30.0f);
	[SerializeField] private Missile m_missilePrefab= null;
	[SerializeField] private int m_missileVolleyCount = 5;
	[SerializeField] private Transform m_missileSpawner= null;
	[SerializeField] private float m_missileFireDelay = 0.05f;
	[SerializeField] private AudioCue m_soundMissileVollyFire;
	[SerializeField] private AudioCue m_soundMissileVolleyRecharged;
	/// <summary>
	/// Set by FireMissileVolley and consumed by Update: the target point, missiles still to launch,
	/// and the time until the next launch.
	/// </summary>
	private Vector3 m_missilesTarget;
	private int m_missileFireCount = 0;
	private float m_missileFireTimer = 0.0f;
	
	[SerializeField] private Transform m_gunL;
	[SerializeField] private Transform m_gunR;

	/// <summary>
	/// Starts equal to the default recharge duration, so a volley is ready at once unless the
	/// duration is raised; Update clamps it to the duration.
	/// </summary>
	private float m_missileVolleyRecharge = 10.0f;
	private bool m_machineGunFiring = false;
	private float m_machineGunFireTimer = 0.0f;
	/// <summary>
	/// Barrel spin that accumulates while firing and is kept when firing stops.
	/// </summary>
	private Quaternion m_gunSpinRot = Quaternion.identity;
	
	[SerializeField] private float m_gunBarrelRotatePerRPM = 1.0f;  //In degrees
	private int m_machineGunTracer = 0;
	
	private Camera m_camera;
	
	public void SetCamera(Camera camera)
	{
		m_camera = camera;
	}
	
	/// <summary>
	/// Mathf.Lerp clamps the level to 0..1; with the defaults, a level of 0.5 gives 180 + 0.5 * 420
	/// = 390 RPM.
	/// </summary>
	public float GetMachineGunRPM()
	{
		SystemModule weaponsSystem = m_power.GetSystem(SystemModule.Category.Weapons);
		return Mathf.Lerp(m_machineGunRPMMinimum, m_machineGunRPMMaximum, weaponsSystem.m_powerLevel);
	}
	
	public void SetMachineGunFiring(bool firing, ref string error)
	{
		if(!m_machineGunFiring && firing)
		{
			// Power is only checked when starting to fire; with the default use of 25 it must be
			// at least 2.5, and error is left untouched on success.
			if(m_power.m_current < m_machineGunPowerUse * 0.1f)
			{
				error = "No power";
				return;
			}
		}
		
		if(m_machineGunFiring != firing)
		{
			m_machineGunFiring = firing;
			// Zeroing the timer makes the first shot happen on the next Update, and zeroing the
			// tracer count gives that shot a tracer.
			m_machineGunFireTimer = 0.0f;
			m_machineGunTracer = 0;
		}
	}
	
	public float GetMissileVolleyRecharge()
	{
		// A 0 to 1 fraction, since Update clamps the recharge to the duration.
		return m_missileVolleyRecharge / m_missileVolleyRechargeDuration;
	}
	
	public void FireMissileVolley(ref string error)
	{
		if(m_missileVolleyRecharge < m_missileVolleyRechargeDuration)
		{
			error = "Missile Volley not ready";
			return;
		}
		
		if(m_power.m_current< 1.0f)
		{
			error = "No power";
			return;
		}
		
		RaycastHit hit;
		bool hitRay = false;
		if(m_camera != null)
		{
			hitRay = Physics.Raycast(m_camera.ScreenPointToRay(Input.mousePosition), out hit);
		}
		else
		{
			hitRay = Physics.Raycast(m_crosshairTransform.position, m_crosshairTransform.forward, out hit);
		}
		
		// If the ray hits nothing, the volley is neither queued nor charged and no error is set.
		if(hitRay)
		{		
			m_missilesTarget = hit.point;
		
			m_missileFireCount = m_missileVolleyCount;
			m_missileFireTimer = 0.0f;
			m_missileVolleyRecharge = 0.0f;
			
			SystemAudio.Play(m_soundMissileVollyFire);
			
			// The check above only needs 1 unit, so this can take m_current below zero.
			m_power.m_current -= m_missileVolleyPowerUse;
		}
	}
	
	public Transform GetCrosshairTarget(ref Vector3 closestHitPos)
	{
		Vector3 hitNormal = Vector3.zero;
		// Tests a 500-unit segment along the crosshair's forward axis; the hit normal is dropped
		// and the hit point comes back through closestHitPos.
		Transform hitObject = m_machineGunDamage.GetHitObject(m_crosshairTransform.position, m_crosshairTransform.position + m_crosshairTransform.forward * 500.0f, ref hitNormal, ref closestHitPos);
		
		return hitObject;
	}
	
	// Pass Mouse Camera
	public Transform GetCrosshairTargetMouse(ref Vector3 closestHitPos, Camera camera)
	{
		Vector3 hitNormal = Vector3.zero;
		Ray ray = camera.ScreenPointToRay(Input.mousePosition);
		Transform hitObject = m_machineGunDamage.GetHitObject(ray.origin, ray.origin + ray.direction * 500.0f, ref hitNormal, ref closestHitPos);
		
		return hitObject;
	}
	
	// Use this for initialization
	void Awake ()
	{
		// Hits from the gun are attributed to this object.
		m_machineGunDamage.SetSource(transform);
	}
	
	// Update is called once per frame
	void Update ()
	{
		SystemModule weaponsSystem = m_power.GetSystem(SystemModule.Category.Weapons);
		
		// The old value lets the recharged sound play only on the frame the recharge first reaches
		// full.
		float recharge = m_missileVolleyRecharge;
		if(m_power.m_current > 0.0f)
		{
			// Gains the power level per second, so at level 1 a 10-second duration fills in 10
			// seconds; nothing is gained when current power is zero or less.
			m_missileVolleyRecharge += weaponsSystem.m_powerLevel * Time.deltaTime;
		}
		
		m_missileVolleyRecharge = Mathf.Clamp(m_missileVolleyRecharge, 0.0f, m_missileVolleyRechargeDuration);
		
		//Play Recharged Sound
		if(recharge < m_missileVolleyRechargeDuration && m_missileVolleyRecharge >= m_missileVolleyRechargeDuration)
		{
			SystemAudio.Play(m_soundMissileVolleyRecharged);
		}
		
		//Continue Missile Firing
		if(m_missileFireCount > 0)
		{
			// At most one missile launches per frame; the first launches on the frame after the
			// volley is queued, since the timer starts at 0.
			m_missileFireTimer -= Time.deltaTime;
			
			if(m_missileFireTimer <= 0.0f)
			{
				m_missileFireCount--;
				
				// Pitch is only offset on the negative side, while yaw and roll vary both ways.
				Missile missile = Instantiate(m_missilePrefab, m_missileSpawner.position, m_missileSpawner.rotation * Quaternion.Euler(UnityEngine.Random.Range(-m_missileAimRandomness.x, 0.0f), 
				                                                                                                                       UnityEngine.Random.Range(-m_missileAimRandomness.y, m_missileAimRandomness.y), 
				                                                                                                                       UnityEngine.Random.Range(-m_missileAimRandomness.z, m_missileAimRandomness.z)));
				                                                                                                                       	

				missile.SetTargetPosition(m_missilesTarget);
				// Needs a Rigidbody on this object and a Damage component on the missile prefab.
				missile.SetSpawnerVelocity(GetComponent<Rigidbody>().velocity);
				missile.GetComponent<Damage>().SetSource(transform);
				
				if(m_missileFireCount > 0)
				{
					// Adding the delay rather than resetting keeps leftover time, so spacing holds
					// on average across uneven frames.
					m_missileFireTimer += m_missileFireDelay;
				}
				else
				{
					m_missileFireTimer = 0.0f;
				}
			}
		}
		
		//No Power : Stop Firing
		if(m_machineGunFiring && m_power.m_current <= 0.0f)
		{
			m_machineGunFiring = false;
		}
		
		if(m_machineGunFiring)
		{
			m_machineGunFireTimer -= Time.deltaTime;
			if(m_machineGunFireTimer <= 0.0f)
			{
				// 60 / RPM seconds between shots: 600 RPM gives 0.1 s. The timer is added to, not
				// reset, but still only one shot fires per frame.
				float secondsPerShot = 1.0f / (GetMachineGunRPM() / 60.0f);
				m_machineGunFireTimer += secondsPerShot;
				
				SystemAudio.Play(m_machineGunShootSound, transform);
				
				Vector3 startPos = Vector3.zero;
				Vector3 endPos = Vector3.zero;
				
				if(m_camera != null)
				{
					Ray ray = m_camera.ScreenPointToRay(Input.mousePosition);
					startPos = ray.origin;
					// Each axis gets a random offset of up to the accuracy angle before the
					// 500-unit shot segment is built.
					endPos = startPos + Quaternion.Euler(UnityEngine.Random.Range(-m_machineGunAccuracyAngle, m_machineGunAccuracyAngle), 
					                                 UnityEngine.Random.Range(-m_machineGunAccuracyAngle, m_machineGunAccuracyAngle), 
					                                 UnityEngine.Random.Range(-m_machineGunAccuracyAngle, m_machineGunAccuracyAngle)) * ray.direction * 500.0f;
				}
				else
				{
					startPos = m_crosshairTransform.position;
					endPos = startPos + Quaternion.Euler(UnityEngine.Random.Range(-m_machineGunAccuracyAngle, m_machineGunAccuracyAngle), 
					                                 UnityEngine.Random.Range(-m_machineGunAccuracyAngle, m_machineGunAccuracyAngle), 
					                                 UnityEngine.Random.Range(-m_machineGunAccuracyAngle, m_machineGunAccuracyAngle)) * m_crosshairTransform.forward * 500.0f;
				}
				
				m_machineGunDamage.DoDamage(startPos, endPos);
				
				// With an interval of 30, shots 1, 31, 61 and so on get tracers.
				m_machineGunTracer--;
				if(m_machineGunTracer <= 0)
				{
					m_machineGunTracer = m_machineGunTracerInterval;
					CreateTracer(startPos, endPos);
				}
				
				//Shake Camera
				Player player = GetComponent<Player>();
				if(player != null)
				{
					player.GetCameraShake().StartShake(0.01f, 0.04f);
				}
				
			}
			
			// Drain is set every frame while firing and zeroed in the else branch below.
			m_power.GetSystem(SystemModule.Category.Weapons).SetActivePowerDrain(m_machineGunPowerUse);
					
			if(m_gunL || m_gunR)
			{
				// Spin rate in degrees per second is the per-RPM factor times RPM: 600 RPM at 1
				// degree gives 600 degrees per second about the local z axis.
				m_gunSpinRot = m_gunSpinRot * Quaternion.Euler(new Vector3(0.0f, 0.0f, m_gunBarrelRotatePerRPM * GetMachineGunRPM() * Time.deltaTime));
			}
		}
		else
		{
			m_power.GetSystem(SystemModule.Category.Weapons).SetActivePowerDrain(0.0f);
		}
		
		//Look At
		if(m_camera != null)
		{
			Ray ray = m_camera.ScreenPointToRay(Input.mousePosition);
		
			if(m_gunL)
			{
				// The rotation lies 70% of the way from the mouse ray's direction to the camera's
				// rotation, then the barrel spin is applied.
				m_gunL.rotation = Quaternion.Lerp(Quaternion.LookRotation(ray.direction), m_camera.transform.rotation, 0.7f)* m_gunSpinRot;
			}
		
			if(m_gunR)
			{
				m_gunR.rotation = Quaternion.Lerp(Quaternion.LookRotation(ray.direction), m_camera.transform.rotation, 0.7f)* m_gunSpinRot;
			}
		}
	}
	
	private void CreateTracer(Vector3 startPos, Vector3 endPos)
	{
		if(m_machineGunTracerPrefab)
		{
			Vector3 dif = endPos - startPos;
		
			// Tracer faces from startPos toward endPos; the prefab needs a LineRenderer.
			GameObject tracer = Instantiate(m_machineGunTracerPrefab, startPos, 
		                              				Quaternion.LookRotation(dif.normalized));
		                              					
			LineRenderer lineRenderer = tracer.GetComponent<LineRenderer>();
            // Point 1 lies the segment's length along forward, which reaches endPos when the line
            // is drawn in local space.
            lineRenderer.SetPosition(1, Vector3.forward * dif.magnitude);	                              					
		}                            					
	}
}
