// Every test starts the engine stand-in afresh with the example's scenes, and fails if a script
// threw an exception that the frame loop logged.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable {
	protected GameTest() {
		Host.Reset();
		Scenes.Register();
	}

	public void Dispose() {
		Assert.Empty(Host.Exceptions);
	}

	// The Battle scene; with calm enemies their AI stays off.
	protected static Player LoadBattle(bool calm = true) {
		Host.Load("Battle");
		foreach (Enemy enemy in Object.FindObjectsOfType<Enemy>()) enemy.enabled = !calm;
		return Object.FindObjectOfType<Player>();
	}

	// The first enemy of the wave, moved to stand at position facing the player; the others leave.
	protected static Enemy PlaceEnemy(Vector3 position) {
		Enemy[] enemies = Object.FindObjectsOfType<Enemy>();
		for (int i = 1; i < enemies.Length; ++i) enemies[i].transform.position = new Vector3(300.0f, 0.0f, 300.0f + i * 10);
		enemies[0].transform.position = position;
		enemies[0].transform.rotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);
		return enemies[0];
	}

	protected static T[] All<T>() where T : Object {
		return Object.FindObjectsOfType<T>();
	}

	protected static T Named<T>(string name) where T : Component {
		return All<T>().First(c => c.name == name);
	}

	protected static string Text(string name) {
		return Named<Text>(name).text;
	}

	protected static bool Playing(string clip) {
		return All<AudioSource>().Any(s => s.isPlaying && s.clip.name == clip);
	}

	// The newest console line, as far as it is typed.
	protected static string Console() {
		return Regex.Replace(All<ConsoleEntry>().Last().GetComponent<Text>().text, "<color=#0000>.*</color>$", "");
	}

	protected static T Get<T>(object target, string field) {
		return (T)Scenes.Field(target, field).GetValue(target);
	}

	protected static void Set(object target, string field, object value) {
		Scenes.Set(target, field, value);
	}

	protected static void Tap(KeyCode key) {
		Host.Press(key);
		Host.Step();
		Host.Release(key);
	}

	// Steps frames until the condition holds, for at most the given seconds.
	protected static bool Within(float seconds, Func<bool> condition) {
		for (float end = Time.time + seconds; Time.time < end; Host.Step()) {
			if (condition()) return true;
		}
		return condition();
	}

	// How many distinct objects of that name appear over the given seconds.
	protected static int Spawned(string name, float seconds) {
		return Spawned<Transform>(t => t.name == name, seconds);
	}

	// How many distinct components that match appear over the given seconds.
	protected static int Spawned<T>(Func<T, bool> match, float seconds) where T : Object {
		var seen = new HashSet<T>();
		Within(seconds, () => {
			seen.UnionWith(All<T>().Where(match));
			return false;
		});
		return seen.Count;
	}

	// Deals damage as if from something standing at from.
	protected static void Hit(Component target, float damage, Vector3 from) {
		Transform source = new GameObject("Attacker").transform;
		source.position = from;
		target.GetComponent<Health>().TakeDamage(new DamageHitInfo { m_damage = damage, m_source = source, m_target = target.transform });
	}
}
