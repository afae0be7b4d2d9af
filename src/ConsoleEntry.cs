/*
 * One console line whose text is typed out by a Typewriter and whose object is destroyed
 * m_displayTime seconds after it appears.
 */
using UnityEngine;

public class ConsoleEntry : MonoBehaviour
{
	[SerializeField] private Typewriter m_typeWriter = null;

	[SerializeField] private float m_displayTime = 5.0f;

	private float m_t;

	public void SetText(string text)
	{
		m_typeWriter.SetTargetString(text);
	}

	private void Update()
	{
		m_t += Time.deltaTime;
		if (m_t > m_displayTime)
		{
			Destroy(gameObject);
		}
	}
}
