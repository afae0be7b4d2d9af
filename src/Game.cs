/*
 * Persistent singleton that owns the Dialog and the music. The first instance survives scene
 * loads, and any later copy destroys itself. SetState loads the scene for Title, Battle or Result
 * and sets the music volume; Initialise loads nothing.
 */
using UnityEngine;

public class Game : Singleton<Game> {
	public enum State {
		Initialise,
		Title,
		Battle,
		Result,
	};

	public enum BattleResult {
		None,
		Win,
		Lose
	};

	[SerializeField] AudioCue m_music = null;

	[SerializeField] string m_titleScene = string.Empty;
	[SerializeField] string m_battleScene = string.Empty;
	[SerializeField] string m_resultScene = string.Empty;

	State m_state;
	BattleResult m_battleResult = BattleResult.None;
	Dialog m_dialog;

	public void SetState(State state) {
		m_state = state;
		if (state == State.Title) {
			UnityEngine.SceneManagement.SceneManager.LoadScene(m_titleScene);
			SystemAudio.SetVolume(AudioCue.eAudioType.Music, 1.0f);
		} else if (state == State.Battle) {
			// Entering a battle clears any earlier win or loss before the scene loads.
			m_battleResult = BattleResult.None;
			UnityEngine.SceneManagement.SceneManager.LoadScene(m_battleScene);
			SystemAudio.SetVolume(AudioCue.eAudioType.Music, 0.6f);
		} else if (state == State.Result) {
			UnityEngine.SceneManagement.SceneManager.LoadScene(m_resultScene);
			SystemAudio.SetVolume(AudioCue.eAudioType.Music, 1.0f);
		}
	}

	public BattleResult GetBattleResult() {
		return m_battleResult;
	}

	public void SetBattleResult(BattleResult battleResult) {
		m_battleResult = battleResult;
	}

	public Dialog GetDialog() {
		return m_dialog;
	}
	
	void Awake () {
		if (GetValid()) {
			// Returning here keeps the duplicate from registering itself or starting the music
			// again.
			Destroy(gameObject);
			return;
		}
		SetSingleton();
		DontDestroyOnLoad(gameObject);
		m_dialog = GetComponent<Dialog>();

		SystemAudio.PlayMusic(m_music, 0.0f);
	}
}
