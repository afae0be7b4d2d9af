/*
 * Runs the enemy waves in order: Awake spawns the first wave from the serialized prefab array, and
 * each frame Update shows the wave index and remaining enemies on the player's HUD. When a wave is
 * complete, Update destroys it and spawns the next one. After the last wave, it reports a win to
 * Game and moves to the result state.
 */
using UnityEngine;

public class Battle : Singleton<Battle>
{
    [SerializeField] private EnemyWave[] m_waves;

    private Player m_player = null;
    private EnemyWave m_fightingWave = null;
    /// <summary>
    /// Stays -1 until Awake sets it to 0; once every wave is beaten it equals m_waves.Length, for
    /// example 3 with three waves.
    /// </summary>
    private int m_waveIndex = -1;

    public void SetPlayer(Player player)
    {
        m_player = player;
    }

    public EnemyWave GetFightingWave()
    {
        return m_fightingWave;
    }

    private void Awake()
    {
        SetSingleton();

        m_waveIndex = 0;
        m_fightingWave = CreateWave(0);
    }

    private void Update()
    {
        // Set to null after the final wave, so the win is reported only once and the HUD stops
        // updating.
        if (m_fightingWave)
        {
            if (m_player)
            {
                m_player.GetHud().SetWaveInfo(m_waveIndex, m_fightingWave.GetEnemiesRemaining());
            }

            if (m_fightingWave.IsComplete())
            {
                Destroy(m_fightingWave.gameObject);
                ++m_waveIndex;

                // We beat the game!
                if (m_waveIndex >= m_waves.Length)
                {
                    m_fightingWave = null;

                    Game.Get.SetBattleResult(Game.BattleResult.Win);
                    Game.Get.SetState(Game.State.Result);
                }
                else
                {
                    m_fightingWave = CreateWave(m_waveIndex);
                }
            }
        }
    }

    private EnemyWave CreateWave(int index)
    {
        return Instantiate(m_waves[index]);
    }
}
