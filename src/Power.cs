/*
 * Holds the shared energy pool. Every frame the net rate is the restore rate minus each system's
 * passive and active drain; it is applied over the frame time and clamped to [0, m_maximum]. The
 * net rate is kept in m_direction so the HUD can show whether the pool is filling or emptying.
 */
using UnityEngine;

public class Power : MonoBehaviour
{
	public float m_current;
	public float m_direction;

	[Header("Systems")]
	[SerializeField] private SystemModule[] m_systems = null;

	[SerializeField] private float m_maximum = 100.0f;
	[SerializeField] private float m_restoreRate = 1.0f;

	public void SetMaximum(float maximum)
	{
		m_maximum = Mathf.Max(0.0f, maximum);
		m_current = Mathf.Min(m_current, m_maximum);
	}

	public float GetMaximum()
	{
		return m_maximum;
	}

	public float GetPercent()
	{
		return m_current / m_maximum;
	}

	public float GetDirection()
	{
		return m_direction;
	}

	/// <summary>
	/// Returns the first module with a matching category, or null if there is none.
	/// </summary>
	public SystemModule GetSystem(SystemModule.Category category)
	{
		foreach (SystemModule module in m_systems)
		{
			if (module.m_category == category)
			{
				return module;
			}
		}
		return null;
	}

	private void Awake()
	{
		m_current = m_maximum;
	}

	// Update is called once per frame
	private void Update()
	{
		m_direction = 0.0f;
		foreach (SystemModule module in m_systems)
		{
			m_direction -= module.GetPassivePowerDrain();
			m_direction -= module.GetActivePowerDrain();
		}
		// With restore 1 and two systems at passive 5 and level 0.5, each draining 2.5, the net
		// rate is -4 per second.
		m_direction += m_restoreRate;
		m_current += m_direction * Time.deltaTime;
		m_current = Mathf.Clamp(m_current, 0.0f, m_maximum);
	}
}
