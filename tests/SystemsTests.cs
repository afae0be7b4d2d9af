// Power management, life support, hits and death, enemy AI, the target readout and the minimap.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SystemsTests : GameTest {
	[Fact]
	public void PowerPanelSetsLevelsWhilePilotInputWaits() {
		Player player = LoadBattle();
		Power power = player.GetPower();
		Host.Run(0.05f);
		// At rest the readout shows +10.00 and the power bar is 50 wide. Holding fire turns the
		// readout to −10.00.
		Assert.Equal("+10.00", Text("PowerChange"));
		Assert.Equal(50.0f, Get<RectTransform>(Object.FindObjectOfType<HUD>(), "m_powerBar").sizeDelta.x);
		Host.Press(KeyCode.Mouse0);
		Host.Run(0.5f);
		Assert.Equal("-10.00", Text("PowerChange"));
		Assert.Equal(power.GetPercent(), Named<Image>("PowerFill").fillAmount);
		Host.Release(KeyCode.Mouse0);
		// Tab opens the panel and shows the cursor. W held meanwhile leaves the throttle at 0.
		Tap(KeyCode.Tab);
		Assert.NotNull(Object.FindObjectOfType<SystemControls>());
		Assert.True(Cursor.visible);
		Host.Press(KeyCode.W);
		Host.Run(0.5f);
		Assert.Equal(0.0f, player.GetComponent<Movement>().GetThrottle());

		// Full weapons power gives 600RPM on the machine gun, and switching intel off hides the
		// minimap.
		Named<Slider>("WeaponsSlider").value = 1.0f;
		Named<Toggle>("IntelToggle").isOn = false;
		Host.Step();
		Assert.Equal(1.0f, power.GetSystem(SystemModule.Category.Weapons).m_powerLevel);
		Assert.Equal("600RPM", Text("MachineGunRPM"));
		Assert.False(Get<GameObject>(Object.FindObjectOfType<HUD>(), "m_minimap").activeSelf);
		// Escape closes the panel and hides the cursor. W is still held, so the throttle then
		// rises.
		Tap(KeyCode.Escape);
		Assert.Null(Object.FindObjectOfType<SystemControls>());
		Assert.False(Cursor.visible);
		Host.Run(0.5f);
		Assert.True(player.GetComponent<Movement>().GetThrottle() > 0.0f);
	}

	[Fact]
	public void PowerPoolStaysWithinZeroAndItsMaximum() {
		Power power = LoadBattle().GetPower();
		// A drain of 500 empties the pool within 0.5 s, and it stops at exactly 0 instead of going
		// negative.
		power.GetSystem(SystemModule.Category.Intel).SetActivePowerDrain(500.0f);
		Host.Run(0.5f);
		Assert.Equal(0.0f, power.m_current);
		power.GetSystem(SystemModule.Category.Intel).SetActivePowerDrain(0.0f);
		// Refilling for 12 s stops at exactly 100.
		Host.Run(12.0f);
		Assert.Equal(100.0f, power.m_current);
		// A negative maximum clamps the current value to 0.
		power.SetMaximum(-5.0f);
		Assert.Equal(0.0f, power.m_current);
	}

	[Fact]
	public void LowLifeSupportStartsPeriodicDamageAndRecovers() {
		Player player = LoadBattle();
		Health health = player.GetComponent<Health>();
		SystemModule lifeSupport = player.GetPower().GetSystem(SystemModule.Category.LifeSupport);
		// At 0.4 life support, no damage lands before 9.9 s. The first 5 point tick lands by about
		// 11.1 s, and the next one a second later, leaving 90.
		lifeSupport.m_powerLevel = 0.4f;
		Host.Press(KeyCode.Space);
		Host.Run(9.9f);
		Assert.Equal(100.0f, health.GetHealth());
		Assert.True(Within(1.2f, () => health.GetHealth() == 95.0f));
		Host.Run(1.0f);
		Assert.Equal(90.0f, health.GetHealth());
		Host.Run(2.0f);
		Assert.Contains(All<ConsoleEntry>(), e => e.GetComponent<Text>().text.Contains("LIFE SUPPORT CRITICAL"));

		// At 0.5 life support the ticks stop. Health is read after 4 s as the new baseline.
		lifeSupport.m_powerLevel = 0.5f;
		Host.Run(4.0f);
		float restored = health.GetHealth();
		// At 0.0 life support, the first tick lands between 3.5 and 5.1 s, sooner than the roughly
		// 10 to 11 s seen at 0.4.
		lifeSupport.m_powerLevel = 0.0f;
		Host.Run(3.5f);
		Assert.Equal(restored, health.GetHealth());
		Assert.True(Within(1.6f, () => health.GetHealth() < restored));
	}

	[Fact]
	public void HitsFlashTheSideTheyCameFromInShieldOrHealthColour() {
		Player player = LoadBattle();
		HUD hud = Object.FindObjectOfType<HUD>();
		Image left = Get<Image>(hud, "m_damageIndicatorLeft"), right = Get<Image>(hud, "m_damageIndicatorRight"), front = Get<Image>(hud, "m_damageIndicatorFront");
		Host.Run(3.1f);
		// Here x dominates z, so only the right indicator lights. It starts red at alpha 0, and
		// the hit also plays sounds and shakes the camera.
		Hit(player, 5.0f, new Vector3(20.0f, 0.0f, 5.0f));
		Assert.True(right.gameObject.activeSelf && !left.gameObject.activeSelf && !front.gameObject.activeSelf);
		Assert.Equal(Color.red.WithAlpha(0.0f), right.color);
		Assert.True(Playing("HullHit") && Playing("DialogHit"));
		Assert.True(player.GetCameraShake().GetOffset() != Vector3.zero);
		Hit(player, 5.0f, new Vector3(-20.0f, 0.0f, 5.0f));
		Assert.True(left.gameObject.activeSelf);
		// Both side indicators are hidden 0.6 s after their hits.
		Host.Run(0.6f);
		Assert.False(left.gameObject.activeSelf || right.gameObject.activeSelf);

		Host.Press(KeyCode.Space);
		Host.Step();
		// With Space held, a hit where z dominates lights only the front indicator, and in cyan.
		Hit(player, 5.0f, new Vector3(5.0f, 0.0f, 20.0f));
		Assert.True(front.gameObject.activeSelf && !left.gameObject.activeSelf && !right.gameObject.activeSelf);
		Assert.Equal(Color.cyan.WithAlpha(0.0f), front.color);
		Host.Step();
		// Health fill is 0.9 because the two earlier 5 point hits took health from 100 to 90, and
		// this cyan hit took none.
		Assert.Equal(0.9f, Named<Image>("HealthFill").fillAmount);
	}

	[Fact]
	public void PlayerDeathLosesTheBattle() {
		Player player = LoadBattle();
		Host.Step();
		// 150 damage is more than the 100 starting health, so one hit ends the battle as a loss.
		Hit(player, 150.0f, Vector3.forward);
		Host.Step();
		Assert.Equal(Game.BattleResult.Lose, Game.Get.GetBattleResult());
		Assert.Equal("GAME OVER", Object.FindObjectOfType<TextMesh>().text);
		Assert.True(Within(3.0f, () => Playing("DialogDead")));
	}

	[Fact]
	public void EnemyOutOfSightWalksToThePlayerThenBrakesAndFires() {
		Player player = LoadBattle(false);
		Enemy enemy = PlaceEnemy(new Vector3(0.0f, 0.0f, 110.0f));
		// The second enemy is disabled so only the placed one acts.
		Object.FindObjectsOfType<Enemy>()[1].enabled = false;
		// Yaw 90 points the enemy along +x. Facing −z later shows it has turned toward the player.
		enemy.transform.rotation = Quaternion.Euler(0.0f, 90.0f, 0.0f);
		Movement movement = enemy.GetComponent<Movement>();
		Weaponry weaponry = enemy.GetComponent<Weaponry>();
		Host.Run(4.0f);
		Assert.True(enemy.transform.forward.z < -0.99f);
		Assert.True(movement.GetThrottle() > 0.0f);
		// During the approach the volley stays at full charge, so it has not fired yet.
		Assert.Equal(1.0f, weaponry.GetMissileVolleyRecharge());

		// The sequence is: close to under z 100, fire a missile volley within 0.1 s, brake to zero
		// throttle, start the machine gun, and damage the player.
		Assert.True(Within(10.0f, () => enemy.transform.position.z < 100.0f));
		Assert.True(Within(0.1f, () => weaponry.GetMissileVolleyRecharge() < 1.0f));
		Assert.True(Within(5.0f, () => movement.GetThrottle() == 0.0f));
		Assert.True(Within(5.0f, () => Get<bool>(weaponry, "m_machineGunFiring")));
		Assert.True(Within(5.0f, () => player.GetComponent<Health>().GetHealth() < 100.0f));
	}

	[Fact]
	public void EnemyWithThePlayerOffToItsLeftTurnsBeforeFiring() {
		LoadBattle(false);
		Enemy enemy = PlaceEnemy(new Vector3(0.0f, 0.0f, 30.0f));
		Object.FindObjectsOfType<Enemy>()[1].enabled = false;
		// Yaw −90 faces the enemy along −x. Zero missile charge and a 0.1 cooldown leave the
		// machine gun as the weapon the test waits for.
		enemy.transform.rotation = Quaternion.Euler(0.0f, -90.0f, 0.0f);
		Weaponry weaponry = enemy.GetComponent<Weaponry>();
		Set(weaponry, "m_missileVolleyRecharge", 0.0f);
		Set(enemy, "m_machineGunCooldown", 0.1f);
		Assert.True(Within(8.0f, () => Get<bool>(weaponry, "m_machineGunFiring")));
		// By the time the machine gun fires, the enemy has turned to face −z.
		Assert.True(enemy.transform.forward.z < -0.99f);
	}

	[Fact]
	public void KilledEnemyFallsApartIntoGibs() {
		LoadBattle();
		Enemy enemy = Object.FindObjectsOfType<Enemy>()[0];
		Host.Step();
		// 100 damage kills the enemy. It is deactivated rather than destroyed, and it spawns one
		// death effect and 5 to 7 gibs, each flung upward and spinning.
		Hit(enemy, 100.0f, Vector3.zero);
		Assert.False(enemy.gameObject.activeSelf);
		Assert.Single(All<Effect>(), e => e.name == "EnemyDeath(Clone)");
		Rigidbody[] gibs = All<Rigidbody>().Where(b => b.name.StartsWith("Gib")).ToArray();
		Assert.InRange(gibs.Length, 5, 7);
		Assert.All(gibs, gib => Assert.True(gib.velocity.y > 0.0f && gib.angularVelocity != Vector3.zero));
	}

	[Fact]
	public void TargetShowsDistanceAndHealthOfTheEnemyUnderTheCursor() {
		LoadBattle();
		Enemy enemy = PlaceEnemy(new Vector3(0.0f, 0.0f, 30.0f));
		Host.Step();
		// A 30 damage hit leaves the fill at 0.5, which means the enemy's full health is 60.
		Hit(enemy, 30.0f, Vector3.zero);
		Host.Step();
		Assert.True(Get<GameObject>(Object.FindObjectOfType<HUD>(), "m_target").activeSelf);
		Assert.Equal("29m", Text("TargetDistance"));
		Assert.Equal(0.5f, Named<Image>("TargetHealth").fillAmount);
		// Moving the cursor down to 20% of the height takes it off the enemy, so the target
		// readout hides.
		Host.MoveMouse(0.5f * Screen.width, 0.2f * Screen.height);
		Host.Step();
		Assert.False(Get<GameObject>(Object.FindObjectOfType<HUD>(), "m_target").activeSelf);
	}

	[Fact]
	public void MinimapPointsAtEachLivingEnemyBeyondShowDistance() {
		Player player = LoadBattle();
		Transform minimap = Object.FindObjectOfType<MinimapDirections>().transform;
		Enemy[] enemies = Object.FindObjectsOfType<Enemy>();
		// From this spot there is one arrow per enemy. The first arrow is hidden and the second
		// lies flat along the direction to its enemy.
		player.transform.position = new Vector3(-10.0f, 0.0f, 35.0f);
		Host.Run(0.05f);
		Assert.Equal(2, minimap.childCount);
		Assert.False(minimap.GetChild(0).gameObject.activeSelf);
		Vector3 toSecond = (enemies[1].transform.position - player.transform.position).WithY(0.0f).normalized;
		Assert.Equal(1.0f, Vector3.Dot(minimap.GetChild(1).forward, toSecond), 3);

		// Killing the first enemy removes its arrow. The remaining arrow stays visible.
		Hit(enemies[0], 100.0f, Vector3.zero);
		Host.Run(0.05f);
		Assert.Equal(1, minimap.childCount);
		Assert.True(minimap.GetChild(0).gameObject.activeSelf);
	}
}
