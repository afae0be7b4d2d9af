// The game's three scenes, built in code as Unity would load them from its scene files: every
// object with its components and their serialized fields. Prefabs are built the same way and kept
// out of the scene. Sounds are named silent clips.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// Each builder below runs inside Host.Load while Awake is held, so every field that Add sets is in
/// place before any Awake runs. Objects passed to Prefab leave the scene lists, so they never wake
/// or update and serve only as templates.
/// </summary>
public static class Scenes {
	/// <summary>
	/// Layer given to the Player and Enemy bodies, which both carry box colliders.
	/// </summary>
	const int Hitable = 8;

	/// <summary>
	/// The keys must match the scene names stored on Game and the "Title" that Program loads first.
	/// Registering the same name again replaces the earlier builder.
	/// </summary>
	public static void Register() {
		Host.RegisterScene("Title", Title);
		Host.RegisterScene("Battle", Battle);
		Host.RegisterScene("Result", Result);
	}

	// Every scene begins with the Game object; the first one loaded survives, later copies go.
	static void GameObject() {
		GameObject game = Go("Game");
		// The three scene names here are the keys Register uses, and the music cue is a looping
		// 180-second clip of the Music type.
		Add<Game>(game, "m_music", Cue("Music", 180.0f, true, AudioCue.eAudioType.Music),
			"m_titleScene", "Title", "m_battleScene", "Battle", "m_resultScene", "Result");
		Add<Dialog>(game, "m_soundDialogRandom", Cue("DialogRandom", 3.0f), "m_randTimeMin", 20.0f, "m_randTimeMax", 40.0f);
	}

	public static void Title() {
		GameObject();
		GameObject background = Ui("Background", null);
		Add<RawImage>(background);
		// Both curves run linearly over 10 seconds, x from 0 to 1 and y from 0 to 0.2, so the
		// image drifts five times faster sideways than upward.
		Add<UVScroller>(background, "m_x", AnimationCurve.Linear(0.0f, 0.0f, 10.0f, 1.0f), "m_y", AnimationCurve.Linear(0.0f, 0.0f, 10.0f, 0.2f));
		GameObject scroll = Ui("ScrollText", null);
		Label(scroll, "The colony's last walker is yours, pilot. Hold the valley until the waves stop coming.");
		Add<TranslationAnimator>(scroll, "m_curve", AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f), "m_amount", 600.0f, "m_duration", 30.0f);
		GameObject skip = Ui("SkipHint", null);
		Label(skip, "Press any key to skip");
		// Title takes references to the skip hint and scroll text built just above, so those
		// objects must exist before this line.
		Add<Title>(Go("Title"), "m_soundDialogIntro", Cue("DialogIntro", 20.0f), "m_skip", skip, "m_scrollText", scroll, "m_skipTime", 3.0f);
	}

	public static void Result() {
		GameObject();
		GameObject result = Go("Result");
		Add<Result>(result, "m_text", Go("ResultText", result.transform).AddComponent<TextMesh>(), "m_displayTime", 3.0f);
	}

	public static void Battle() {
		GameObject();
		// The box is centred at y -0.5 and is 1 high, so its top face lies at y 0, where the
		// walkers stand.
		Add<BoxCollider>(Go("Ground"), "center", new Vector3(0.0f, -0.5f, 0.0f), "size", new Vector3(1000.0f, 1.0f, 1000.0f));
		// The second wave starts behind the wall, out of sight, and walks into view.
		Add<BoxCollider>(Go("Wall", null, new Vector3(0.0f, 0.0f, 100.0f)), "center", new Vector3(0.0f, 4.0f, 0.0f), "size", new Vector3(80.0f, 8.0f, 1.0f));
		// The colony wall behind the player stops what misses it.
		Add<BoxCollider>(Go("ColonyWall", null, new Vector3(0.0f, 0.0f, -40.0f)), "center", new Vector3(0.0f, 15.0f, 0.0f), "size", new Vector3(300.0f, 30.0f, 4.0f));
		// The HUD is built before Player because Player moves the returned minimap into its cabin.
		GameObject minimap = Hud();
		// The missile, tracer and hit prefabs are shared by the player's and the enemy's Weaponry.
		GameObject missile = Missile();
		GameObject tracer = Effect("Tracer", 0.1f, null);
		tracer.AddComponent<LineRenderer>();
		GameObject hit = Effect("BulletHit", 0.3f, null);
		Player(missile, tracer, hit, minimap);
		// The single enemy prefab is spawned by both waves.
		Enemy enemy = Enemy(missile, tracer, hit);
		Add<Battle>(Go("Battle"), "m_waves", new[] {
			Wave("Wave1", enemy, "DialogWave1", new Vector3(-10.0f, 0.0f, 60.0f), new Vector3(10.0f, 0.0f, 70.0f)),
			Wave("Wave2", enemy, "DialogWave2", new Vector3(-20.0f, 0.0f, 120.0f), new Vector3(0.0f, 0.0f, 130.0f), new Vector3(30.0f, 0.0f, 120.0f)),
		});
	}

	// The minimap is a cockpit instrument: it rides in the cabin, below the pilot's view.
	static void Player(GameObject missile, GameObject tracer, GameObject hit, GameObject minimap) {
		GameObject player = Go("Player");
		player.layer = Hitable;
		Rigidbody body = player.AddComponent<Rigidbody>();
		Add<BoxCollider>(player, "center", new Vector3(0.0f, 2.0f, 0.0f), "size", new Vector3(3.0f, 4.0f, 3.0f));
		// Head and Cabin both sit 3 above the body's origin, so the camera at cabin (0, 0.5, 0.5)
		// ends up 3.5 high.
		Transform head = Go("Head", player.transform, new Vector3(0.0f, 3.0f, 0.0f)).transform;
		Transform cabin = Go("Cabin", player.transform, new Vector3(0.0f, 3.0f, 0.0f)).transform;
		// Passing false keeps the minimap's local values, and the next line places it 0.5 below
		// and 1 ahead of the cabin, lower than the camera.
		minimap.transform.SetParent(cabin, false);
		minimap.transform.localPosition = new Vector3(0.0f, -0.5f, 1.0f);
		GameObject camera = Go("MainCamera", cabin, new Vector3(0.0f, 0.5f, 0.5f));
		// Unity's Camera.main finds the camera by this tag.
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		Shake shake = camera.AddComponent<Shake>();
		camera.AddComponent<CameraMech>();
		Add<PixelBoy>(camera, "w", 320);
		// Maximum 100, restore rate 15, and five systems at level 0.5 each.
		Power power = Power(player.transform, 100.0f, 15.0f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f);
		GameObject shield = Go("ShieldVisuals", player.transform);
		// The shield starts inactive and is handed to Health as m_shieldVisuals.
		shield.SetActive(false);
		Health health = Add<Health>(player, "m_maxHealth", 100.0f, "m_soundHitShield", Cue("ShieldHit"), "m_soundHitHull", Cue("HullHit"),
			"m_soundShieldActiveLoop", Cue("ShieldHum", 2.0f, true), "m_soundDialogHit", Cue("DialogHit", 1.5f),
			"m_soundDialogDead", Cue("DialogDead", 2.0f), "m_shieldVisuals", shield);
		// The 2.237 is miles per hour in one metre per second, so the top speed of 4 reads as
		// about 8.9. The cabin step curve rises from 0 to 1 at half a step and falls back to 0.
		Movement movement = Add<Movement>(player, "m_throttleRate", 0.5f, "m_maxSpeed", 4.0f, "m_lowPowerSpeedMult", 0.5f, "m_highPowerSpeedMult", 1.5f,
			"m_accel", 1.0f, "m_decel", 2.0f, "m_rotatMaxSpeed", 45.0f, "m_rotateAccel", 4.0f, "m_rotateDecel", 8.0f,
			"m_headRotatMaxSpeed", 60.0f, "m_headRotateAccel", 5.0f, "m_headRotateDecel", 8.0f, "m_headMaxAngle", 60.0f,
			"m_stepRate", 0.6f, "m_stepRateRotate", 1.0f / 30.0f, "m_cabinRotateAmount", 2.0f, "m_activePowerDrainRate", 3.0f,
			"m_speedToMphMultiplier", 2.237f, "m_stepShakeIntensity", 0.05f, "m_stepShakeDuration", 0.2f,
			"m_cabinStepCurve", new AnimationCurve(new Keyframe(0.0f, 0.0f), new Keyframe(0.5f, 1.0f), new Keyframe(1.0f, 0.0f)),
			"m_power", power, "m_headTransform", head, "m_cabinTransform", cabin, "m_soundFootstep", Cue("Footstep"));
		// With the cabin as mount, Weaponry places its parts at cabin height and uses accuracy
		// 0.75, damage 5 and gun power 20.
		Weaponry weaponry = Weaponry(player, cabin, power, 0.75f, 5.0f, 20.0f, missile, tracer, hit, "MachineGun");
		// SystemControls builds a fresh panel prefab here, so each call makes another template.
		Add<Player>(player, "m_poweredSystemControlsPrefab", SystemControls(), "m_power", power, "m_movement", movement, "m_weaponry", weaponry,
			"m_health", health, "m_soundDialogFireMissiles", Cue("DialogFireMissiles", 2.0f), "m_soundAmbient", Cue("CockpitHum", 4.0f, true),
			"m_cameraShake", shake);
	}

	static Enemy Enemy(GameObject missile, GameObject tracer, GameObject hit) {
		GameObject enemy = Go("Enemy");
		enemy.layer = Hitable;
		enemy.AddComponent<Rigidbody>();
		Add<BoxCollider>(enemy, "center", new Vector3(0.0f, 2.0f, 0.0f), "size", new Vector3(3.0f, 4.0f, 3.0f));
		NavMeshAgent agent = enemy.AddComponent<NavMeshAgent>();
		// The third and fifth systems start at level 0, and the other three at 0.5.
		Power power = Power(enemy.transform, 60.0f, 10.0f, 0.5f, 0.5f, 0.0f, 0.5f, 0.0f);
		// Fields not named here, such as the shield cues, keep whatever the Health component
		// starts with.
		Health health = Add<Health>(enemy, "m_maxHealth", 60.0f, "m_soundHitHull", Cue("EnemyHit"), "m_soundDialogDead", Cue("DialogEnemyDown", 1.5f));
		Movement movement = Add<Movement>(enemy, "m_throttleRate", 0.5f, "m_maxSpeed", 3.0f, "m_lowPowerSpeedMult", 0.5f, "m_highPowerSpeedMult", 1.5f,
			"m_accel", 1.0f, "m_decel", 2.0f, "m_rotatMaxSpeed", 30.0f, "m_rotateAccel", 3.0f, "m_rotateDecel", 6.0f,
			"m_activePowerDrainRate", 2.0f, "m_power", power);
		// With its own transform as mount, the enemy gets height 3: crosshair at y 3, missile
		// spawner at 4.5, guns at 2.5.
		Weaponry weaponry = Weaponry(enemy, enemy.transform, power, 6.0f, 5.0f, 10.0f, missile, tracer, hit, "EnemyGun");
		GameObject[] gibs = { Gib("GibArm"), Gib("GibPlate") };
		// LayerMask value 1 selects only layer 0, which includes the walls and ground. The Hitable
		// layer 8 is not in it. The two ranges are drawn in seconds by MinMaxRange.GetRandom, at 2
		// to 3 and 1 to 2.
		return Prefab(Add<Enemy>(enemy, "m_health", health, "m_navMeshAgent", agent, "m_movement", movement, "m_weaponry", weaponry,
			"m_sightOrigin", Go("SightOrigin", enemy.transform, new Vector3(0.0f, 3.0f, 0.0f)).transform, "m_sightTestMask", (LayerMask)1,
			"m_deathEffect", Effect("EnemyDeath", 2.0f, Cue("EnemyExplosion", 1.5f)), "m_gibs", gibs,
			"m_machineGunCooldownDuration", new MinMaxRange { m_min = 2.0f, m_max = 3.0f },
			"m_machineGunBurstDuration", new MinMaxRange { m_min = 1.0f, m_max = 2.0f }));
	}

	// The guns, the crosshair and the missile spawner sit on mount, facing its forward.
	static Weaponry Weaponry(GameObject owner, Transform mount, Power power, float accuracy, float damage, float gunPower, GameObject missile, GameObject tracer, GameObject hit, string gunSound) {
		GameObject gun = Go("MachineGunDamage", owner.transform);
		Damage gunDamage = Add<Damage>(gun, "m_damage", damage, "m_hitEffectPrefab", hit);
		// A cabin already sits 3 up, so parts on it add 0, while a body mount adds 3. Either way
		// the crosshair ends up 3 above the body.
		float height = mount == owner.transform ? 3.0f : 0.0f;
		// The guns sit 1.5 to either side, 0.5 below the crosshair and 1 ahead. The missile
		// spawner sits 1.5 above the crosshair.
		return Add<Weaponry>(owner, "m_machineGunAccuracyAngle", accuracy, "m_machineGunPowerUse", gunPower, "m_power", power,
			"m_crosshairTransform", Go("Crosshair", mount, new Vector3(0.0f, height, 1.6f)).transform, "m_machineGunTracerInterval", 5,
			"m_machineGunDamage", gunDamage, "m_machineGunShootSound", Cue(gunSound, 0.1f), "m_machineGunTracerPrefab", tracer,
			"m_missilePrefab", missile.GetComponent<Missile>(), "m_missileSpawner", Go("MissileSpawner", mount, new Vector3(0.0f, height + 1.5f, 0.5f)).transform,
			"m_missileFireDelay", 0.1f, "m_soundMissileVollyFire", Cue("MissileLaunch", 1.0f), "m_soundMissileVolleyRecharged", Cue("MissilesReady", 1.0f),
			"m_gunL", Go("GunL", mount, new Vector3(-1.5f, height - 0.5f, 1.0f)).transform, "m_gunR", Go("GunR", mount, new Vector3(1.5f, height - 0.5f, 1.0f)).transform);
	}

	// Power with its five systems, at the given power levels in the order of SystemModule.Category.
	static Power Power(Transform owner, float maximum, float restoreRate, params float[] levels) {
		GameObject power = Go("Power", owner);
		// The number of levels decides the number of systems. Each index is cast to Category and
		// named after it, so index 0 takes the first category and so on.
		var systems = new SystemModule[levels.Length];
		for (int i = 0; i < levels.Length; ++i) {
			var category = (SystemModule.Category)i;
			systems[i] = Go(category.ToString(), power.transform).AddComponent<SystemModule>();
			systems[i].m_category = category;
			systems[i].m_powerLevel = levels[i];
			// Every system gets the same passive drain of 2, whatever its level.
			systems[i].m_passivePowerDrain = 2.0f;
		}
		return Add<Power>(power, "m_systems", systems, "m_maximum", maximum, "m_restoreRate", restoreRate);
	}

	static GameObject Missile() {
		GameObject missile = Go("Missile");
		GameObject visuals = Go("Visuals", missile.transform);
		// This Damage is marked continuous and deals 4.
		Add<Damage>(missile, "m_continuous", true, "m_damage", 4.0f);
		Add<Missile>(missile, "m_turnRate", 4.0f, "m_speed", 25.0f, "m_visuals", visuals,
			"m_explosion", Effect("Explosion", 1.5f, Cue("Explosion", 1.5f)), "m_soundHit", Cue("MissileHit"));
		return Prefab(missile);
	}

	static GameObject Gib(string name) {
		// A gib is an Effect with no spawn sound and m_destroyAfterTime 4, plus a Rigidbody so the
		// host moves it in FixedUpdate.
		GameObject gib = Effect(name, 4.0f, null);
		gib.AddComponent<Rigidbody>();
		return gib;
	}

	/// <summary>
	/// The sound may be null, as the tracer, hit and gib effects pass.
	/// </summary>
	static GameObject Effect(string name, float destroyAfter, AudioCue sound) {
		GameObject effect = Go(name);
		Add<Effect>(effect, "m_destroyAfterTime", destroyAfter, "m_soundOnSpawn", sound);
		return Prefab(effect);
	}

	static EnemyWave Wave(string name, Enemy enemy, string dialog, params Vector3[] positions) {
		GameObject wave = Go(name);
		var markers = new Transform[positions.Length];
		for (int i = 0; i < positions.Length; ++i) {
			// The wave root stays at the origin, so each marker's local position is also its world
			// position.
			markers[i] = Go("Marker", wave.transform, positions[i]).transform;
			// LookRotation of the negated position faces each marker toward the world origin. For
			// example, a marker at (-10, 0, 60) faces along (10, 0, -60).
			markers[i].rotation = Quaternion.LookRotation(-positions[i]);
		}
		// Prefab also removes the child markers, because Host.Prefab recurses through children.
		return Prefab(Add<EnemyWave>(wave, "m_enemyPrefab", enemy, "m_enemyPositions", markers, "m_dialog", Cue(dialog, 3.0f)));
	}

	// Returns the minimap, which the Player's cabin holds.
	static GameObject Hud() {
		GameObject hud = Go("HUD");
		GameObject camera = Go("UICamera", hud.transform, new Vector3(0.0f, 0.0f, -10.0f));
		Add<Camera>(camera, "orthographic", true, "orthographicSize", 540.0f);
		Transform t = hud.transform;
		GameObject powerBar = Ui("PowerBar", t);
		// The minimap has no parent here and gets one when Player puts it in the cabin.
		GameObject minimap = Ui("Minimap", null);
		GameObject indicator = Ui("EnemyIndicator", null);
		indicator.AddComponent<Image>();
		Add<MinimapDirections>(minimap, "m_enemyIndicatorPrefab", Prefab(indicator), "m_showDistance", 30.0f);
		GameObject direction = Ui("DirectionIndicator", t);
		GameObject entry = Ui("ConsoleEntry", null);
		Text entryText = entry.AddComponent<Text>();
		// The Typewriter is added first so it can be passed in. "Letter" is a string that Set
		// converts by name if m_textUnit is an enum field.
		Add<ConsoleEntry>(entry, "m_typeWriter", Add<Typewriter>(entry, "m_text", entryText, "m_textUnit", "Letter", "m_beginTypeDelay", 0.05f, "m_typeDelay", 0.01f));
		GameObject target = Ui("Target", t);
		// There are five views, one per category in index order, matching the five levels each
		// Power call passes.
		var views = new SystemModuleViewController[5];
		for (int i = 0; i < views.Length; ++i) {
			var category = (SystemModule.Category)i;
			GameObject view = Ui(category + "View", t);
			views[i] = Add<SystemModuleViewController>(view, "m_fill", Fill(category + "Level", view.transform), "m_toggle", Fill(category + "On", view.transform));
			views[i].m_systemCategory = category;
		}
		// Label returns a Text, so .gameObject is taken where HUD expects a GameObject. The three
		// damage indicators come from Indicator and start inactive.
		Add<HUD>(hud, "m_powerChange", Label(Ui("PowerChange", t)), "m_powerFill", Fill("PowerFill", t), "m_powerBar", powerBar.transform,
			"m_speed", Label(Ui("Speed", t)), "m_throttleFill", Fill("ThrottleFill", t), "m_healthFill", Fill("HealthFill", t),
			"m_minimap", minimap, "m_directionIndicator", direction, "m_directionIndicatorLine", Ui("DirectionLine", direction.transform).transform,
			"m_helpOff", Label(Ui("HelpOff", t), "Hold H for help").gameObject,
			"m_helpOn", Label(Ui("HelpOn", t), "W/S throttle, A/D turn, mouse looks, left button guns, right button missiles, Space shields, Tab power").gameObject,
			"m_missileStatusText", Label(Ui("MissileStatus", t)), "m_missileRechargeFill", Fill("MissileFill", t),
			"m_machineGunRPM", Label(Ui("MachineGunRPM", t)), "m_systemViews", views, "m_console", Ui("Console", t).transform,
			"m_consoleEntryPrefab", Prefab(entry), "m_wave", Label(Ui("Wave", t)), "m_enemiesRemaining", Label(Ui("EnemiesRemaining", t)),
			"m_damageIndicatorLeft", Indicator("DamageLeft", t), "m_damageIndicatorRight", Indicator("DamageRight", t),
			"m_damageIndicatorFront", Indicator("DamageFront", t), "m_damamageIndicatorAlphaCurve", AnimationCurve.Linear(0.0f, 1.0f, 1.0f, 0.0f),
			"m_damageIndicatorTime", 0.5f, "m_damamageIndicatorColorShield", Color.cyan,
			"m_target", target, "m_targetPowerFill", Fill("TargetHealth", target.transform), "m_targetDistance", Label(Ui("TargetDistance", target.transform)),
			"m_crosshair", Ui("Crosshair", t).transform,
			"m_mouseLookArrowR1", Label(Ui("LookRight", t), ">").gameObject, "m_mouseLookArrowR2", Label(Ui("LookRightFast", t), ">>").gameObject,
			"m_mouseLookArrowL1", Label(Ui("LookLeft", t), "<").gameObject, "m_mouseLookArrowL2", Label(Ui("LookLeftFast", t), "<<").gameObject);
		return minimap;
	}

	// The power panel that Tab opens: a slider and a toggle per system.
	static SystemControls SystemControls() {
		GameObject panel = Ui("SystemControls", null);
		var controllers = new SystemModuleViewController[5];
		for (int i = 0; i < controllers.Length; ++i) {
			var category = (SystemModule.Category)i;
			GameObject control = Ui(category + "Control", panel.transform);
			// Host.Clone renames only the root, so cloned controls keep these names, such as a
			// category name followed by "Slider".
			controllers[i] = Add<SystemModuleViewController>(control, "m_sliderControl", Ui(category + "Slider", control.transform).AddComponent<Slider>(),
				"m_toggleControl", Ui(category + "Toggle", control.transform).AddComponent<Toggle>());
			controllers[i].m_systemCategory = category;
		}
		Add<SystemControls>(panel, "m_controllers", controllers);
		// Prefab takes a GameObject here, so the component is fetched again after the panel leaves
		// the scene.
		return Prefab(panel).GetComponent<SystemControls>();
	}

	static Image Indicator(string name, Transform parent) {
		Image image = Fill(name, parent);
		image.gameObject.SetActive(false);
		return image;
	}

	static Image Fill(string name, Transform parent) {
		return Ui(name, parent).AddComponent<Image>();
	}

	/// <summary>
	/// Omitting the text leaves an empty label for scripts to fill.
	/// </summary>
	static Text Label(GameObject go, string text = "") {
		return Add<Text>(go, "text", text);
	}

	static GameObject Go(string name, Transform parent = null, Vector3 position = default(Vector3)) {
		var go = new GameObject(name);
		// Passing false keeps local values, and with a null parent the local position is also the
		// world position.
		go.transform.SetParent(parent, false);
		go.transform.localPosition = position;
		return go;
	}

	static GameObject Ui(string name, Transform parent) {
		// The RectTransform is requested at construction, so this object's transform is a
		// RectTransform, and no position is set.
		var go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent, false);
		return go;
	}

	public static AudioCue Cue(string clip, float length = 0.5f, bool loop = false, AudioCue.eAudioType type = AudioCue.eAudioType.Sfx) {
		AudioCue cue = ScriptableObject.CreateInstance<AudioCue>();
		cue.name = clip;
		// The silent mono clip has length × 44100 samples. The default 0.5 seconds gives 22050
		// samples, and the 180-second music gives 7,938,000.
		return Set(cue, "m_clips", new[] { AudioClip.Create(clip, (int)(length * 44100), 1, 44100, false) },
			"m_loop", loop, "m_type", type);
	}

	static T Prefab<T>(T component) where T : Component {
		// The component's whole object tree leaves the scene, and the component itself is returned
		// for chaining.
		Host.Prefab(component.gameObject);
		return component;
	}

	static GameObject Prefab(GameObject go) {
		return Host.Prefab(go);
	}

	static T Add<T>(GameObject go, params object[] fields) where T : Component {
		// The fields come as name and value pairs, applied right after the component is added.
		return Set(go.AddComponent<T>(), fields);
	}

	// Sets serialized fields by name, as a scene file does; an enum may be given by name.
	public static T Set<T>(T target, params object[] fields) {
		// An odd count of arguments makes fields[i + 1] throw. A value whose type does not fit the
		// field makes SetValue throw.
		for (int i = 0; i < fields.Length; i += 2) {
			FieldInfo field = Field(target, (string)fields[i]);
			object value = fields[i + 1];
			// A string given for an enum field is parsed by name, so a name not in that enum
			// throws.
			field.SetValue(target, field.FieldType.IsEnum && value is string name ? Enum.Parse(field.FieldType, name) : value);
		}
		return target;
	}

	// A field of the object's class or of a base class, private ones included.
	public static FieldInfo Field(object target, string name) {
		FieldInfo field = null;
		// The loop walks up the base types until one declares the name. If none does, t becomes
		// null and the next GetField throws a NullReferenceException.
		for (Type t = target.GetType(); field == null; t = t.BaseType) {
			field = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		}
		return field;
	}
}
