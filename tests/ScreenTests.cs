// The console, the dialog queue, screen effects and pixelation.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreenTests : GameTest {
	[Fact]
	public void ConsoleTypesLetterByLetterKeepingTheLayoutThenExpires() {
		LoadBattle();
		Object.FindObjectOfType<HUD>().DisplayConsole("Hi <color=#ff0000>red</color>");
		Text text = Object.FindObjectOfType<ConsoleEntry>().GetComponent<Text>();
		Host.Run(0.05f);
		// The existing red tag is nested inside the transparent wrapper, so the hidden word stays
		// hidden.
		Assert.Equal("H<color=#0000>i <color=#00000000>red</color></color>", text.text);
		Host.Step();
		Assert.Equal("Hi <color=#0000><color=#00000000>red</color></color>", text.text);
		Host.Run(1.0f);
		// Once everything is revealed, the original red tag gains an explicit full alpha (#ff0000
		// becomes #ff0000ff), and an empty transparent tag is left at the end.
		Assert.Equal("Hi <color=#ff0000ff>red</color><color=#0000></color>", text.text);
		// The entry still exists at about 4.95 s after display but is gone by about 5.05 s, so its
		// lifetime sits in that window.
		Host.Run(3.9f);
		Assert.NotNull(Object.FindObjectOfType<ConsoleEntry>());
		Host.Run(0.1f);
		Assert.Null(Object.FindObjectOfType<ConsoleEntry>());
	}

	[Fact]
	public void ConsoleWordModeTypesWholeWordsAndColouredWords() {
		LoadBattle();
		HUD hud = Object.FindObjectOfType<HUD>();
		// The unit is set on the prefab before DisplayConsole, so the entry spawned from it types
		// whole words.
		Set(Get<GameObject>(hud, "m_consoleEntryPrefab").GetComponent<Typewriter>(), "m_textUnit", "Word");
		hud.DisplayConsole("Go now <color=#f00>fast</color> ok");
		Host.Run(0.05f);
		Assert.Equal("Go", Console());
		Host.Step();
		Assert.Equal("Go now", Console());
		Host.Step();
		// A coloured word appears as one unit with its tag intact, and the three-digit colour
		// gains an alpha digit.
		Assert.Equal("Go now <color=#f00f>fast</color>", Console());
		Host.Run(0.1f);
		Assert.Equal("Go now <color=#f00f>fast</color> ok", Console());
	}

	[Fact]
	public void DialogPlaysOneLineAtATimeInQueueOrder() {
		Host.Load("Title");
		Object.FindObjectOfType<Title>().enabled = false;
		Dialog dialog = Game.Get.GetDialog();
		// Play starts A at once and PlayQueued appends B then C. PlayIfSilent drops X because A is
		// already playing.
		dialog.Play(Scenes.Cue("A", 1.0f));
		dialog.PlayQueued(Scenes.Cue("B", 1.0f));
		dialog.PlayQueued(Scenes.Cue("C", 1.0f));
		dialog.PlayIfSilent(Scenes.Cue("X", 1.0f));
		Host.Step();
		Assert.True(Playing("A"));
		Assert.False(Playing("B") || Playing("X"));
		// Each cue lasts 1 s, so waiting 1.05 s moves playback to the next queued line.
		Host.Run(1.05f);
		Assert.True(Playing("B"));
		Host.Run(1.05f);
		Assert.True(Playing("C"));
		// Skipping the last line with an empty queue leaves nothing playing, so PlayIfSilent now
		// starts X without a frame step.
		dialog.SkipDialog();
		Host.Step();
		Assert.False(dialog.IsPlaying());
		dialog.PlayIfSilent(Scenes.Cue("X", 1.0f));
		Assert.True(Playing("X"));
	}

	[Fact]
	public void DialogPlaysRandomFillerAfterARandomWait() {
		Host.Load("Title");
		Object.FindObjectOfType<Title>().enabled = false;
		Dialog dialog = Game.Get.GetDialog();
		Set(dialog, "m_randTimeMin", 2.0f);
		Set(dialog, "m_randTimeMax", 3.0f);
		// With the wait drawn from 2 to 3 s, nothing plays at 1.95 s and the filler starts by
		// about 3.05 s.
		Host.Run(1.95f);
		Assert.False(Playing("DialogRandom"));
		Assert.True(Within(1.1f, () => Playing("DialogRandom")));
		// The random filler is audible but IsPlaying still reports false.
		Assert.False(dialog.IsPlaying());
	}

	[Fact]
	public void EffectPlaysItsSoundAndRemovesItself() {
		Missile missile = Get<Missile>(LoadBattle().GetComponent<Weaponry>(), "m_missilePrefab");
		Effect effect = Object.Instantiate(Get<GameObject>(missile, "m_explosion")).GetComponent<Effect>();
		Host.Step();
		Assert.True(Playing("Explosion"));
		// The effect survives to about 1.45 s and is destroyed by about 1.55 s. Unity's bool
		// conversion of a destroyed object is false.
		Host.Run(1.45f);
		Assert.NotNull(Object.FindObjectOfType<Effect>());
		Host.Run(0.1f);
		Assert.False(effect);
	}

	[Fact]
	public void CameraSitsAtItsStartPlusTheShake() {
		Player player = LoadBattle();
		Transform camera = Camera.main.transform;
		// The start position is captured before the first frame, and every later position is
		// measured against it.
		Vector3 start = camera.localPosition;
		Host.Step();
		player.GetCameraShake().StartShake(0.5f, 1.0f);
		Host.Step();
		// A 0.5 magnitude, 1 s shake moves the camera by more than zero and no more than 0.5.
		Assert.InRange((camera.localPosition - start).magnitude, 0.0001f, 0.5f);
		Host.Run(1.0f);
		Assert.Equal(start, camera.localPosition);
	}

	[Fact]
	public void TitleBackgroundAndTextFollowTheirCurves() {
		Host.Load("Title");
		Host.Run(6.0f);
		Rect uv = Object.FindObjectOfType<RawImage>().uvRect;
		// After 6 s the background's uv offset has reached (0.6, 0.12).
		Assert.Equal(0.6f, uv.x, 3);
		Assert.Equal(0.12f, uv.y, 3);
		TranslationAnimator scroll = Object.FindObjectOfType<TranslationAnimator>();
		// The scroll height is 600 × m_time / 30, for example 120 when m_time is 6.
		Assert.Equal(600.0f * Get<float>(scroll, "m_time") / 30.0f, scroll.transform.localPosition.y, 2);
	}

	[Fact]
	public void DamageIndicatorFadesAlongItsCurve() {
		Player player = LoadBattle();
		Image right = Get<Image>(Object.FindObjectOfType<HUD>(), "m_damageIndicatorRight");
		Host.Run(0.05f);
		// A hit from +x lights the right indicator. Its alpha is about 0.5 after 0.25 s and about
		// 0.1 after 0.45 s.
		Hit(player, 5.0f, new Vector3(20.0f, 0.0f, 0.0f));
		Host.Run(0.25f);
		Assert.Equal(0.5f, right.color.a, 1);
		Host.Run(0.2f);
		Assert.Equal(0.1f, right.color.a, 1);
	}

	[Fact]
	public void HelpAndCrosshairFollowInput() {
		LoadBattle();
		HUD hud = Object.FindObjectOfType<HUD>();
		Host.Press(KeyCode.H);
		// The mouse at 75% width and 25% height should place the crosshair half the canvas width
		// right and half its height down: with a 960×540 canvas centred on the origin, that is
		// (480, −270).
		Host.MoveMouse(0.75f * Screen.width, 0.25f * Screen.height);
		Host.Step();
		Assert.True(Get<GameObject>(hud, "m_helpOn").activeSelf);
		Assert.False(Get<GameObject>(hud, "m_helpOff").activeSelf);
		Vector3 crosshair = Get<Transform>(hud, "m_crosshair").position;
		Assert.Equal(0.5f * 540.0f * 16.0f / 9.0f, crosshair.x, 2);
		Assert.Equal(-0.5f * 540.0f, crosshair.y, 2);
		Host.Release(KeyCode.H);
		Host.Step();
		Assert.True(Get<GameObject>(hud, "m_helpOff").activeSelf);
	}

	[Fact]
	public void PixelBoyPassesTheImageThroughAPointFilteredBuffer() {
		Player player = LoadBattle();
		Camera camera = Camera.main;
		PixelBoy pixelBoy = camera.GetComponent<PixelBoy>();
		camera.targetTexture = new RenderTexture(64, 36);
		// With w set to 16, the 64×36 target is rendered in 4×4 blocks. Each pixel must match the
		// top-left pixel of its block. For example, pixel (5, 6) is compared with pixel (4, 4), at
		// index 4×64+4 = 260.
		pixelBoy.w = 16;
		Host.Step();
		camera.Render();
		Color[] pixels = (Color[])camera.targetTexture.pixels.Clone();
		for (int y = 0; y < 36; ++y) {
			for (int x = 0; x < 64; ++x) Assert.Equal(pixels[y / 4 * 4 * 64 + x / 4 * 4], pixels[y * 64 + x]);
		}
		// More than two distinct colours shows the image is not a flat fill.
		Assert.True(pixels.Distinct().Count() > 2);

		pixelBoy.enabled = false;
		camera.Render();
		// With the component disabled, the full-resolution render differs from the blocky one.
		Assert.NotEqual(pixels, camera.targetTexture.pixels);
	}
}
