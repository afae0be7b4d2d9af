// Boot and game flow, the title sequence, battle waves and the result screen.
using System.Linq;
using UnityEngine;
using Xunit;

public class FlowTests : GameTest {
	[Fact]
	public void GameSurvivesSceneLoadsAndSetsMusicVolume() {
		// The music source is fetched once here and kept, so the later volume checks read the same
		// source after each scene change.
		Host.Load("Title");
		Game game = Game.Get;
		AudioSource music = All<AudioSource>().Single(s => s.clip.name == "Music");
		Assert.True(music.isPlaying);
		Assert.Equal(1.0f, music.volume);

		// Each state change is followed by one Host.Step, and the checks after it show that one
		// frame is enough for the new scene to appear.
		game.SetState(Game.State.Battle);
		Host.Step();
		Assert.NotNull(Object.FindObjectOfType<Battle>());
		// Assert.Single shows the Game object carried over into the Battle scene and was not
		// duplicated by it.
		Assert.Same(game, Assert.Single(All<Game>()));
		// The last argument rounds both values to three decimal places before comparing.
		Assert.Equal(0.6f, music.volume, 3);

		game.SetState(Game.State.Result);
		Host.Step();
		Assert.NotNull(Object.FindObjectOfType<Result>());
		Assert.Equal(1.0f, music.volume);
	}

	[Fact]
	public void BattleSoundLoopsEndWhenTheBattleUnloads() {
		Host.Load("Title");
		Game.Get.SetState(Game.State.Battle);
		Host.Step();
		// Holding Space raises the shield, and 0.05 seconds is enough for both hums to be playing.
		Host.Press(KeyCode.Space);
		Host.Run(0.05f);
		Assert.True(Playing("CockpitHum") && Playing("ShieldHum"));
		Game.Get.SetState(Game.State.Result);
		Host.Step();
		Assert.NotNull(Object.FindObjectOfType<Result>());
		// Neither hum is playing once the Battle scene is gone, while the music keeps playing.
		Assert.False(Playing("CockpitHum") || Playing("ShieldHum"));
		Assert.True(Playing("Music"));
	}

	[Fact]
	public void TitleShowsTextPlaysIntroAndSkipsToBattle() {
		Host.Load("Title");
		Title title = Object.FindObjectOfType<Title>();
		GameObject scroll = Get<GameObject>(title, "m_scrollText"), skip = Get<GameObject>(title, "m_skip");
		Dialog dialog = Game.Get.GetDialog();
		// At 3.9 seconds the scroll text and the skip prompt are still hidden; by 4.1 seconds the
		// scroll shows, and by 4.3 the intro dialog plays.
		Host.Run(3.9f);
		Assert.False(scroll.activeSelf || skip.activeSelf);
		Host.Run(0.2f);
		Assert.True(scroll.activeSelf);
		Assert.False(dialog.IsPlaying());
		Host.Run(0.2f);
		Assert.True(Playing("DialogIntro"));

		// A tap before the skip prompt shows does not leave the title: the dialog still plays, and
		// the prompt first appears between 2.8 and 3.0 seconds later.
		Tap(KeyCode.Space);
		Host.Run(2.8f);
		Assert.True(dialog.IsPlaying());
		Assert.False(skip.activeSelf);
		Host.Run(0.2f);
		Assert.True(skip.activeSelf);

		Tap(KeyCode.Space);
		// Within steps frame by frame, so the battle must load within 0.1 seconds of the second
		// tap.
		Assert.True(Within(0.1f, () => Object.FindObjectOfType<Battle>() != null));
		Assert.False(Playing("DialogIntro"));
	}

	[Fact]
	public void TitleWithoutIntroGoesToBattleAtOnce() {
		Host.Load("Title");
		// Clearing the serialized intro clip through reflection makes the title load the battle on
		// the very next frame.
		Set(Object.FindObjectOfType<Title>(), "m_soundDialogIntro", null);
		Host.Step();
		Assert.NotNull(Object.FindObjectOfType<Battle>());
	}

	[Fact]
	public void WavesSpawnAtMarkersAndEndInAWin() {
		LoadBattle();
		EnemyWave wave = Battle.Get.GetFightingWave();
		Transform[] markers = Get<Transform[]>(wave, "m_enemyPositions");
		// Each enemy stands at its marker with the height dropped to 0.
		Assert.Equal(markers.Select(m => m.position.WithY(0.0f)), wave.GetEnemies().Select(e => e.transform.position));
		Assert.True(Playing("DialogWave1"));
		Host.Step();
		Assert.Equal("Wave 1", Text("Wave"));
		Assert.Equal("Enemies Remaining: 2", Text("EnemiesRemaining"));

		// GameTest.Hit deals 100 damage from an attacker placed at the origin; the short run lets
		// the counter update.
		Hit(wave.GetEnemies()[0], 100.0f, Vector3.zero);
		Host.Run(0.05f);
		Assert.Equal("Enemies Remaining: 1", Text("EnemiesRemaining"));
		Hit(wave.GetEnemies()[1], 100.0f, Vector3.zero);
		Host.Run(0.1f);
		// The destroyed wave converts to false, and the next wave of three takes its place within
		// 0.1 seconds.
		Assert.False(wave);
		Assert.Equal("Wave 2", Text("Wave"));
		Assert.Equal("Enemies Remaining: 3", Text("EnemiesRemaining"));

		foreach (Enemy enemy in Battle.Get.GetFightingWave().GetEnemies()) Hit(enemy, 100.0f, Vector3.zero);
		Host.Run(0.1f);
		Assert.Equal(Game.BattleResult.Win, Game.Get.GetBattleResult());
		Assert.NotNull(Object.FindObjectOfType<Result>());
	}

	[Fact]
	public void ResultShowsTheOutcomeThenReturnsToTitle() {
		Host.Load("Title");
		// The result is set before the state change, so the result screen reads a win.
		Game.Get.SetBattleResult(Game.BattleResult.Win);
		Game.Get.SetState(Game.State.Result);
		Host.Step();
		Assert.Equal("YOU WON", Object.FindObjectOfType<TextMesh>().text);
		// The result screen lasts between 2.9 and 3.1 seconds before the title returns.
		Host.Run(2.9f);
		Assert.NotNull(Object.FindObjectOfType<Result>());
		Host.Run(0.2f);
		Assert.Null(Object.FindObjectOfType<Result>());
		Assert.NotNull(Object.FindObjectOfType<Title>());
	}
}
