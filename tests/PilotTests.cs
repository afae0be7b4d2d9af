// Walking, head turn, machine gun, missile volley and shields.
using System.Linq;
using UnityEngine;
using Xunit;

public class PilotTests : GameTest {
	[Fact]
	public void WalkingFollowsThrottleAndMovementPower() {
		Player player = LoadBattle();
		Movement movement = player.GetComponent<Movement>();
		SystemModule system = player.GetPower().GetSystem(SystemModule.Category.Movement);
		Transform head = Get<Transform>(movement, "m_headTransform"), cabin = Get<Transform>(movement, "m_cabinTransform");
		// At power level 0 the walk reaches about 2 m/s at full throttle, against about 6 m/s at
		// level 1.
		system.m_powerLevel = 0.0f;
		Host.Press(KeyCode.W);
		Host.Run(1.0f);
		// The throttle climbs about 0.5 a second, and full throttle drains 3.
		Assert.Equal(0.5f, movement.GetThrottle(), 1);
		Host.Run(6.0f);
		Assert.Equal(1.0f, movement.GetThrottle());
		Assert.InRange(movement.GetSpeed(), 1.8f, 2.0f);
		Assert.Equal(3.0f, system.GetActivePowerDrain());
		// The speed text is the forward velocity times 2.237, m/s to mph, truncated to a whole
		// number.
		Assert.Equal(((int)(player.GetComponent<Rigidbody>().velocity.z * 2.237f)).ToString(), Text("Speed"));
		Assert.Equal(1.0f, Named<UnityEngine.UI.Image>("ThrottleFill").fillAmount);

		system.m_powerLevel = 1.0f;
		Host.Run(6.0f);
		Assert.InRange(movement.GetSpeed(), 5.8f, 6.0f);
		Assert.True(Within(0.5f, () => Playing("Footstep") && player.GetCameraShake().GetOffset() != Vector3.zero));
		// At 6 m/s and 0.6 steps per metre, a step every 17 frames.
		int playing = All<AudioSource>().Count(s => s.clip.name == "Footstep");
		// Footstep sources already alive are subtracted; 3.6 steps a second over 5 seconds gives
		// 18, and the window's edges can lose one.
		Assert.InRange(Spawned<AudioSource>(s => s.clip.name == "Footstep", 5.0f) - playing, 17, 18);
		// While walking, the head sways away from the cabin's rotation.
		Assert.True(Within(0.5f, () => Quaternion.Dot(cabin.rotation, head.rotation) < 0.9999f));
	}

	[Fact]
	public void ReversingThrottleStopsAtZeroUntilReleased() {
		Movement movement = LoadBattle().GetComponent<Movement>();
		Host.Press(KeyCode.W);
		Host.Run(0.5f);
		Host.Release(KeyCode.W);
		Host.Press(KeyCode.S);
		Host.Run(2.0f);
		// Holding S stops the throttle at zero instead of reversing it.
		Assert.Equal(0.0f, movement.GetThrottle());
		Host.Release(KeyCode.S);
		Host.Run(0.1f);
		Host.Press(KeyCode.S);
		Host.Run(1.0f);
		// Only a fresh press of S reverses, and the drain of 1.5 is half of full throttle's 3.
		Assert.Equal(-0.5f, movement.GetThrottle(), 1);
		Assert.Equal(1.5f, movement.GetComponent<Player>().GetPower().GetSystem(SystemModule.Category.Movement).GetActivePowerDrain(), 1);
	}

	[Fact]
	public void MouseTurnsHeadWithinItsLimitAndShowsArrows() {
		Movement movement = LoadBattle().GetComponent<Movement>();
		HUD hud = Object.FindObjectOfType<HUD>();
		// A mouse at 95% of the width turns the head to its 60 degree limit and lights both right
		// arrows.
		Host.MoveMouse(0.95f * Screen.width, 0.5f * Screen.height);
		Host.Run(3.0f);
		Assert.Equal(60.0f, movement.GetHeadAngle());
		Assert.Equal(60.0f, Get<Transform>(hud, "m_directionIndicatorLine").localRotation.eulerAngles.z, 2);
		Assert.Equal("RR", Arrows(hud));

		// At 35% one left arrow shows while the head turns back, and at 45% one frame clears every
		// arrow.
		Host.MoveMouse(0.35f * Screen.width, 0.5f * Screen.height);
		Host.Run(1.0f);
		Assert.Equal("L", Arrows(hud));
		Assert.True(movement.GetHeadAngle() < 55.0f);
		Host.MoveMouse(0.45f * Screen.width, 0.5f * Screen.height);
		Host.Step();
		Assert.Equal("", Arrows(hud));
	}

	static string Arrows(HUD hud) {
		// Joins the first letter of each active arrow in the order L2, L1, R1, R2.
		return string.Concat(new[] { "L2", "L1", "R1", "R2" }.Where(a => Get<GameObject>(hud, "m_mouseLookArrow" + a).activeSelf).Select(a => a[0]));
	}

	[Fact]
	public void MachineGunFiresAtTheWeaponsRateAndDamagesWhatItHits() {
		Player player = LoadBattle();
		// The enemy stands 30 m straight ahead, with the others moved far away.
		Health enemy = PlaceEnemy(new Vector3(0.0f, 0.0f, 30.0f)).GetComponent<Health>();
		Transform gun = Get<Transform>(player.GetComponent<Weaponry>(), "m_gunL");
		Host.Step();
		Assert.Equal("390RPM", Text("MachineGunRPM"));
		Quaternion aim = gun.rotation;
		Host.Press(KeyCode.Mouse0);
		bool shook = false;
		Assert.Equal(2, Spawned("Tracer(Clone)", 0.999f));
		Assert.Contains(All<Effect>(), e => e.name == "BulletHit(Clone)");
		// Seven hits of 5 damage at 390 RPM take the enemy from 60 to 25.
		Assert.Equal(60.0f - 7 * 5.0f, enemy.GetHealth());
		Assert.NotEqual(aim, gun.rotation);
		// The lambda returns the running flag, so Within stops at the first frame with a shake.
		Within(0.2f, () => shook |= player.GetCameraShake().GetOffset() != Vector3.zero);
		Assert.True(shook);

		// Full weapons power raises the rate to 600 RPM after one frame.
		player.GetPower().GetSystem(SystemModule.Category.Weapons).m_powerLevel = 1.0f;
		Host.Step();
		Assert.Equal("600RPM", Text("MachineGunRPM"));
	}

	[Fact]
	public void MachineGunWithoutPowerReportsOnTheConsole() {
		Player player = LoadBattle();
		Host.Step();
		player.GetPower().m_current = 0.0f;
		Host.Press(KeyCode.Mouse0);
		Host.Step();
		// The frame is read after the failed shot, and 2 seconds let the console line finish
		// typing.
		int frame = Time.frameCount;
		Host.Run(2.0f);
		Assert.Equal("TS" + frame + " - ERROR - WEAPONS SYSTEMS - No power", Console());
	}

	[Fact]
	public void MissileVolleyHitsTheAimedTargetAndRecharges() {
		Player player = LoadBattle();
		Health enemy = PlaceEnemy(new Vector3(0.0f, 0.0f, 40.0f)).GetComponent<Health>();
		Power power = player.GetPower();
		Host.Run(3.1f);
		// Half a unit of power is too little for a volley.
		power.m_current = 0.5f;
		Tap(KeyCode.Mouse1);
		Host.Run(1.0f);
		Assert.EndsWith("ERROR - WEAPONS SYSTEMS - No power", Console());
		// Aimed near the top of the screen, a tap costs no power and leaves the status ARMED.
		Host.MoveMouse(0.5f * Screen.width, 0.95f * Screen.height);
		float before = power.m_current;
		Tap(KeyCode.Mouse1);
		Assert.Equal("ARMED", Text("MissileStatus"));
		Assert.Equal(before, power.m_current, 0);
		Host.MoveMouse(0.5f * Screen.width, 0.5f * Screen.height);
		before = power.m_current;
		Tap(KeyCode.Mouse1);
		// Aimed at the enemy, the volley costs 20 power, launches five missiles and lands five
		// explosions of 4 damage each.
		Assert.Equal(before - 20.0f, power.m_current, 0);
		Assert.True(Playing("DialogFireMissiles"));
		Assert.Equal(5, Spawned("Missile(Clone)", 0.45f));
		Assert.Equal("RELOADING", Text("MissileStatus"));
		Assert.Equal(5, Spawned("Explosion(Clone)", 3.0f));
		Assert.Equal(60.0f - 5 * 4.0f, enemy.GetHealth());

		// Firing again while reloading reports that the volley is not ready.
		Tap(KeyCode.Mouse1);
		Host.Run(2.0f);
		Assert.EndsWith("ERROR - WEAPONS SYSTEMS - Missile Volley not ready", Console());
		power.GetSystem(SystemModule.Category.Weapons).m_powerLevel = 1.0f;
		// At full weapons power the reload ends between 7 and 7.5 seconds later.
		Host.Run(7.0f);
		Assert.Equal("RELOADING", Text("MissileStatus"));
		Host.Run(0.5f);
		Assert.Equal("ARMED", Text("MissileStatus"));
	}

	[Fact]
	public void MissileHomesForTwiceItsTravelTimeThenFliesOn() {
		Missile prefab = Get<Missile>(LoadBattle().GetComponent<Weaponry>(), "m_missilePrefab");
		Missile missile = Object.Instantiate(prefab, new Vector3(0.0f, 50.0f, 0.0f), Quaternion.identity);
		// The target lies 10 m behind the missile, so homing must turn it around.
		missile.SetTargetPosition(new Vector3(0.0f, 50.0f, -10.0f));
		Host.Run(0.5f);
		Assert.True(missile.transform.forward.z < 0.5f);
		// From 0.85 seconds on, the heading holds still.
		Host.Run(0.35f);
		Vector3 heading = missile.transform.forward;
		Host.Run(0.5f);
		Assert.Equal(heading, missile.transform.forward);
	}

	[Fact]
	public void ShieldAbsorbsDamageForPowerWhileHeld() {
		Player player = LoadBattle();
		Health health = player.GetComponent<Health>();
		Power power = player.GetPower();
		GameObject visuals = Get<GameObject>(health, "m_shieldVisuals");
		Host.Press(KeyCode.Space);
		Host.Run(0.05f);
		Assert.True(visuals.activeSelf && Playing("ShieldHum"));
		Assert.Equal(2.5f, power.GetSystem(SystemModule.Category.Shields).GetActivePowerDrain());
		float before = power.m_current;
		Hit(player, 10.0f, Vector3.forward);
		Assert.Equal(100.0f, health.GetHealth());
		// At the default level, each point of blocked damage costs 4 power.
		Assert.Equal(before - 40.0f, power.m_current, 3);
		Assert.True(Playing("ShieldHit"));

		Host.Release(KeyCode.Space);
		Host.Run(0.05f);
		Assert.False(visuals.activeSelf);
		Assert.Equal(0.0f, power.GetSystem(SystemModule.Category.Shields).GetActivePowerDrain());
		// The hum stops within another 0.3 seconds of the shield dropping.
		Host.Run(0.3f);
		Assert.False(Playing("ShieldHum"));
	}

	[Fact]
	public void ShieldCostFallsWithItsLevelAndLeaksWhenPowerIsShort() {
		Player player = LoadBattle();
		Health health = player.GetComponent<Health>();
		Power power = player.GetPower();
		SystemModule shields = power.GetSystem(SystemModule.Category.Shields);
		Host.Press(KeyCode.Space);
		Host.Step();
		shields.m_powerLevel = 1.0f;
		power.m_current = 50.0f;
		Hit(player, 10.0f, Vector3.forward);
		// At level 1, each point of damage costs 0.5 power: 10 damage costs 5.
		Assert.Equal(45.0f, power.m_current);
		shields.m_powerLevel = 0.0f;
		power.m_current = 30.0f;
		Hit(player, 10.0f, Vector3.forward);
		// At level 0 each point costs 7.5, so 30 power blocks 4 of the 10 points, 6 leak through,
		// and the power falls to 0.
		Assert.Equal(94.0f, health.GetHealth(), 3);
		Assert.Equal(0.0f, power.m_current);

		Health crate = new GameObject("Crate").AddComponent<Health>();
		// The Step gives the new Health a frame before its shield is raised.
		Host.Step();
		crate.SetShieldUp(true);
		Hit(crate, 10.0f, Vector3.forward);
		Host.Step();
		// Without power behind it, a raised shield blocks nothing, so the crate takes the full 10.
		Assert.Equal(90.0f, crate.GetHealth());
	}

	[Fact]
	public void RaisingShieldWithoutPowerReportsOnTheConsole() {
		Player player = LoadBattle();
		Host.Step();
		// Five units of power are too few to raise the shield.
		player.GetPower().m_current = 5.0f;
		Host.Press(KeyCode.Space);
		Host.Step();
		int frame = Time.frameCount;
		Assert.False(player.GetComponent<Health>().GetShieldUpAndPowered());
		Host.Run(2.0f);
		Assert.Equal("TS" + frame + " - ERROR - SHIELD SYSTEMS - No power", Console());
	}
}
