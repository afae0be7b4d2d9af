/*
 * Runs the walker's movement: Player pushes raw turn, head and throttle inputs through the
 * setters, and FixedUpdate turns them into body yaw, a clamped head yaw, a latched throttle and a
 * rigidbody velocity. Speed, acceleration and deceleration are scaled by the movement system's
 * power level, which Update reads from Power after charging that system a drain proportional to
 * throttle. Update also reports speed and head angle to the HUD and drives the footstep rhythm,
 * which tilts the cabin, plays a footstep sound and shakes the camera. The two loops share
 * m_throttle, m_speed, m_rotateSpeed and m_direction, so each one sees the other's latest values.
 */
using UnityEngine;

public class Movement : MonoBehaviour
{
	[SerializeField] private float m_throttleRate = 1.0f;

	[SerializeField] private float m_maxSpeed = 1.0f;
	[SerializeField] private float m_lowPowerSpeedMult = 1.0f;
	[SerializeField] private float m_highPowerSpeedMult = 2.0f;
	[SerializeField] private float m_accel = 1.0f;
	[SerializeField] private float m_decel = 1.0f;
	[SerializeField] private float m_reverseThrottleMultiplier = 0.5f;
	[SerializeField] private float m_rotatMaxSpeed = 1.0f;
	[SerializeField] private float m_rotateAccel = 1.0f;
	[SerializeField] private float m_rotateDecel = 1.0f;

	[SerializeField] private float m_headRotatMaxSpeed = 1.0f;
	[SerializeField] private float m_headRotateAccel = 1.0f;
	[SerializeField] private float m_headRotateDecel = 1.0f;
	[SerializeField] private float m_headMaxAngle = 1.0f;

	[SerializeField] private float m_stepRate = 1.0f;
	[SerializeField] private float m_stepRateRotate = 1.0f / 30.0f;
	[SerializeField] private float m_cabinRotateAmount = 1.0f;

	[SerializeField] private float m_activePowerDrainRate = 1.0f;

	[SerializeField] private float m_speedToMphMultiplier = 1.0f;

	[SerializeField] private float m_stepShakeIntensity = 1.0f;
	[SerializeField] private float m_stepShakeDuration = 0.2f;

	[SerializeField] private Animator m_animator = null;
	[SerializeField] private AnimationCurve m_cabinStepCurve = null;
	[SerializeField] private Power m_power = null;
	[SerializeField] private Transform m_headTransform = null;
	[SerializeField] private Transform m_cabinTransform = null;
	[SerializeField] private Animator m_mechCameraAnim = null;

	[SerializeField] private AudioCue m_soundFootstep = null;

	private Rigidbody m_body;
	private Player m_player;

	private float m_throttle;
	private float m_angle;
	private float m_speed;
	private float m_rotateSpeed;
	private float m_headAngle;
	private float m_headRotateSpeed;

	private float m_stepTimer;

	private float m_movementPowerRatio;

	private Vector3 m_direction = Vector3.zero;
	private Vector3 m_headDirection = Vector2.zero;

	private float m_bodyRotateInput;
	private float m_headRotateInput;
	private float m_throttleInput;

	/// <summary>
	/// These two fields make forward-to-reverse throttle stop at zero: crossing zero while the
	/// input is held clears the flag, and m_throttleDirection then keeps its old sign until the
	/// input is released.
	/// </summary>
	private bool m_throttleReleasedAtZero = true;
	private float m_throttleDirection = 1.0f;

	public void SetMovementPowerRatio(float ratio)
	{
		m_movementPowerRatio = ratio;
	}

	public float GetHeadAngle()
	{
		return m_headAngle;
	}

	public float GetThrottle()
	{
		return m_throttle;
	}

	public float GetSpeed()
	{
		return m_speed;
	}

	public Vector3 GetHeadDirection()
	{
		return m_headDirection;
	}

	public void SetBodyRotateDirection(float input)
	{
		m_bodyRotateInput = input;
	}

	public void SetHeadRotateDirection(float input)
	{
		m_headRotateInput = input;
	}

	public void SetThrottleInput(float input)
	{
		m_throttleInput = input;
	}

	private void Start()
	{
		m_player = GetComponent<Player>();
		m_body = GetComponent<Rigidbody>();

		m_angle = transform.eulerAngles.y;
	}

	private void Update()
	{
		// Drain power
		if (m_power)
		{
			SystemModule movementSystem = m_power.GetSystem(SystemModule.Category.Movement);
			// The drain follows the size of m_throttle, so it is zero at idle and full at maximum
			// throttle, forward or reverse.
			float powerDrain = m_activePowerDrainRate * Mathf.Abs(m_throttle);
			movementSystem.SetActivePowerDrain(powerDrain);
			// With an empty pool the ratio is forced to 0, so FixedUpdate falls back to
			// m_lowPowerSpeedMult.
			if (m_power.m_current > 0.0f)
			{
				m_movementPowerRatio = movementSystem.m_powerLevel;
			}
			else
			{
				m_movementPowerRatio = 0.0f;
			}
		}

		// This is the signed velocity along the facing, negative when walking backwards, so the
		// HUD and the animator see measured speed rather than commanded speed.
		float speed = Vector3.Dot(m_body.velocity, m_direction);
		if (m_player)
		{
			m_player.GetHud().SetSpeed(speed * m_speedToMphMultiplier, m_throttle);
			m_player.GetHud().SetHeadAngle(m_headAngle);
		}

		// Animation
		if (m_animator)
		{
			m_animator.SetFloat("Speed", speed);
		}

		if (m_cabinTransform)
		{
			// Cabin procedural animation
			float stepRate = m_stepRate * Mathf.Abs(m_speed);
			// Turning on the spot still produces steps, because the rate is whichever is larger:
			// the walking-based rate or the rotation-based rate.
			stepRate = Mathf.Max(stepRate, Mathf.Abs(m_rotateSpeed) * m_stepRateRotate);
			m_stepTimer = m_stepTimer + stepRate * Time.deltaTime;

			// The timer runs from 0 up past 1 once per step. On wrap it resets, and one footstep
			// sound and one shake fire.
			if (m_stepTimer > 1.0f)
			{
				m_stepTimer = 0.0f;
				SystemAudio.Play(m_soundFootstep);
				m_player.GetCameraShake().StartShake(m_stepShakeIntensity, m_stepShakeDuration);
			}

			float stepAmount = m_cabinStepCurve.Evaluate(m_stepTimer);
			// The cabin rotation is copied from the head before the tilt is applied, so the tilt
			// never accumulates. The tilt is about the body's right axis, scaled by the curve
			// value at the current step phase.
			m_cabinTransform.rotation = m_headTransform.rotation;
			m_cabinTransform.RotateAround(m_cabinTransform.position, transform.rotation * Vector3.right, stepAmount * m_cabinRotateAmount);
		}
	}

	private void FixedUpdate()
	{
		// Full acceleration applies while turn input is held, and the separate decel rate applies
		// once it is released.
		m_rotateSpeed = Util.AccelerateWithDampening(m_rotateSpeed, m_rotatMaxSpeed, m_bodyRotateInput != 0 ? m_rotateAccel : m_rotateDecel, Time.fixedDeltaTime, m_bodyRotateInput);
		m_angle = m_angle + m_rotateSpeed * Time.fixedDeltaTime;
		// This keeps the body angle in [0, 360), so it cannot grow without bound.
		m_angle = Mathf.Repeat(m_angle, 360.0f);

		// Rotation
		transform.rotation = Quaternion.Euler(0, m_angle, 0);
		m_direction = transform.rotation * Vector3.forward;

		if (m_headTransform)
		{
			// Rotate head
			m_headRotateSpeed = Util.AccelerateWithDampening(m_headRotateSpeed, m_headRotatMaxSpeed, m_headRotateInput != 0 ? m_headRotateAccel : m_headRotateDecel, Time.fixedDeltaTime, m_headRotateInput);
			m_headAngle = m_headAngle + m_headRotateSpeed * Time.fixedDeltaTime;
			// The head angle is a local yaw relative to the body, limited to plus or minus
			// m_headMaxAngle.
			m_headAngle = Util.ClampAngle(m_headAngle, -m_headMaxAngle, m_headMaxAngle);
			m_headTransform.localRotation = Quaternion.Euler(0, m_headAngle, 0);
			m_headDirection = m_headTransform.rotation * Vector3.forward;
		}

		// Calculate throttle
		float lastThrottle = m_throttle;

		m_throttle = m_throttle + m_throttleRate * Time.fixedDeltaTime * m_throttleInput;

		// Only a forward-to-reverse crossing clears the latch. A crossing from reverse to forward
		// keeps it set and passes straight through zero.
		if (lastThrottle > 0.0f && m_throttle < 0.0f)
		{
			m_throttleReleasedAtZero = false;
		}

		// An input within 0.1 of zero re-arms the latch, so the next press can choose a new
		// direction.
		if (Util.ApproximatelyZero(m_throttleInput, 0.1f))
		{
			m_throttleReleasedAtZero = true;
		}

		// Example with rate 1, step 0.02 and direction +1: throttle 0.01 with input -1 becomes
		// -0.01. That crosses zero, so the latch clears, direction stays +1, and the clamp returns
		// 0. After release, Mathf.Sign(0) gives +1. A new reverse press then yields -0.02, the
		// direction becomes -1, and the throttle can go negative.
		if (m_throttleReleasedAtZero)
		{
			m_throttleDirection = Mathf.Sign(m_throttle);
		}

		if (m_throttleDirection > 0)
		{
			m_throttle = Mathf.Clamp(m_throttle, 0.0f, 1.0f);
		}

		if (m_throttleDirection < 0)
		{
			m_throttle = Mathf.Clamp(m_throttle, -1.0f, 0.0f);
		}

		// Apply to physics
		float speedMultiplier = Mathf.Lerp(m_lowPowerSpeedMult, m_highPowerSpeedMult, m_movementPowerRatio);
		float maxSpeed = m_maxSpeed * speedMultiplier;
		float accel = m_accel * speedMultiplier;
		float decel = m_decel * speedMultiplier;

		// Reverse is weaker: throttle -1 with the default 0.5 targets half of max speed backwards.
		float throttleMult = m_throttle > 0.0f ? m_throttle : m_throttle * m_reverseThrottleMultiplier;
		// The decel rate is used when speed exceeds the target, when the speed and throttle signs
		// differ, or when throttle is zero. Mathf.Sign(0) is +1, so zero speed counts as forward.
		bool decelerate = Mathf.Abs(throttleMult * maxSpeed) < Mathf.Abs(m_speed) || Mathf.Sign(m_speed) > 0 != Mathf.Sign(m_throttle) > 0 || m_throttle == 0.0f;
		m_speed = Util.AccelerateWithDampening(m_speed, maxSpeed, decelerate ? decel : accel, Time.fixedDeltaTime, throttleMult);

		// Horizontal velocity is overwritten every step from m_speed along the facing, while the
		// body's own vertical velocity is passed through.
		m_body.velocity = (m_direction * m_speed).WithY(m_body.velocity.y);

		if (m_mechCameraAnim != null)
		{
			m_mechCameraAnim.SetFloat("Speed", m_speed);
		}
	}
}
