/*
 * Runs the title sequence as a coroutine: hide the text, wait 4 s, show the scrolling text, and
 * start the intro dialog. After m_skipTime it shows the skip hint and lets any key skip the
 * dialog. Once the dialog stops it moves to the battle, and with no intro cue it goes to the
 * battle at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 414
public class Title : MonoBehaviour
{
	[SerializeField] private AudioCue m_soundDialogIntro = null;

	[SerializeField] private GameObject m_skip = null;
	[SerializeField] private GameObject m_scrollText = null;
	[SerializeField] private float m_skipTime = 3.0f;

	private IEnumerator Start()
	{
		m_scrollText.SetActive(false);
		m_skip.SetActive(false);

		if (m_soundDialogIntro != null)
		{
			yield return new WaitForSeconds(4.0f);
			m_scrollText.SetActive(true);
			yield return new WaitForSeconds(0.25f);
			Game.Get.GetDialog().Play(m_soundDialogIntro);

			yield return new WaitForSeconds(m_skipTime);
			m_skip.SetActive(true);

			// The loop polls once per frame until the dialog stops, whether it finished naturally
			// or was skipped.
			while (Game.Get.GetDialog().IsPlaying())
			{
				if (Input.anyKeyDown)
				{
					Game.Get.GetDialog().SkipDialog();
				}
				yield return null;
			}
		}

		Game.Get.SetState(Game.State.Battle);
	}
}
#pragma warning restore 414
