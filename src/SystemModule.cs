/*
 * Represents one powered system. Its passive drain scales with its power level and its active
 * drain is set by its user, such as Movement, and Power sums both every frame.
 */
using UnityEngine;

public class SystemModule : MonoBehaviour
{
	public enum Category
	{
		Movement,
		Weapons,
		Shields,
		LifeSupport,
		Intel,
	}

	public Category m_category;
	/// <summary>
	/// Movement reads this as a 0 to 1 ratio for lerping, and Player compares it against 0.5 for
	/// life support and 0 for the minimap.
	/// </summary>
	public float m_powerLevel;
	public float m_passivePowerDrain = 5.0f;

	private float m_activePowerDrain;

	public float GetPassivePowerDrain()
	{
		return m_passivePowerDrain * m_powerLevel;
	}

	public float GetActivePowerDrain()
	{
		return m_activePowerDrain;
	}

	public void SetActivePowerDrain(float drain)
	{
		m_activePowerDrain = drain;
	}

	private void Awake()
	{
	}

	// Update is called once per frame
	private void Update()
	{
	}
}
