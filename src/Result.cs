/*
 * Shows the win or lose text once on load, then returns to the title after m_displayTime seconds.
 */
using UnityEngine;

public class Result : MonoBehaviour
{
	[SerializeField] private TextMesh m_text = null;

	[SerializeField] private float m_displayTime = 3.0f;

	private void Awake()
	{
		m_text.text = Game.Get.GetBattleResult() == Game.BattleResult.Win ? "YOU WON" : "GAME OVER";
	}

	private void Update()
	{
		m_displayTime -= Time.deltaTime;
		if (m_displayTime <= 0.0f)
		{
			Game.Get.SetState(Game.State.Title);
		}
	}
}
