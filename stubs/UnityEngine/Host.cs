// Stand-in for the Unity engine, not Unity's code: the host's side. It keeps the scene's objects
// and prefabs, runs the frame loop (Awake, Start, FixedUpdate with rigidbody motion, Update,
// coroutines and Invoke timers, then destroys and scene loads at frame end), feeds input, and
// writes what a player would see and hear to Output, each line stamped with the game time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;

namespace UnityEngine {
	public static class Host {
		public static TextWriter Output;
		// Exceptions thrown by scripts: logged, and the frame goes on, as in Unity.
		public static readonly List<Exception> Exceptions = new List<Exception>();

		internal static readonly List<GameObject> s_objects = new List<GameObject>();
		internal static readonly List<Component> s_components = new List<Component>();
		internal static readonly List<Object> s_destroy = new List<Object>();
		internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		internal static readonly List<Coroutine> s_invokes = new List<Coroutine>();
		internal static readonly object NoMethod = new object();
		static readonly List<Component> s_pending = new List<Component>();
		static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
		static int s_hold;
		static float s_fixedTime;
		internal static string s_loadScene;

		public static void RegisterScene(string name, Action build) { s_scenes[name] = build; }

		// Unloads every object not kept by DontDestroyOnLoad and builds the named scene; its Awakes
		// run once it is built, in creation order.
		public static void Load(string name) {
			foreach (GameObject go in s_objects.ToArray()) {
				if (go.transform.parent == null && !go.m_keep) DestroyNow(go);
			}
			Print("scene " + name);
			++s_hold;
			s_scenes[name]();
			Release();
			FlushDestroys();
		}

		// Takes a built object out of the scene as a prefab: no Awake or Update, not found, but
		// cloned live by Instantiate.
		public static GameObject Prefab(GameObject go) {
			go.m_inScene = false;
			s_objects.Remove(go);
			foreach (Component c in go.m_components) s_components.Remove(c);
			foreach (Transform child in go.transform.m_children) Prefab(child.gameObject);
			return go;
		}

		// Destroys every object, kept ones included, and restarts time, input and randomness.
		public static void Reset() {
			foreach (GameObject go in s_objects.ToArray()) DestroyNow(go);
			s_destroy.Clear();
			s_coroutines.Clear();
			s_invokes.Clear();
			s_pending.Clear();
			Exceptions.Clear();
			s_hold = 0;
			s_loadScene = null;
			s_fixedTime = 0.0f;
			Time.time = 0.0f;
			Time.frameCount = 0;
			Input.s_held.Clear();
			Input.s_down.Clear();
			Input.s_mouse = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0.0f);
			Random.InitState(0);
		}

		public static void Press(KeyCode key) {
			if (Input.s_held.Add(key)) Input.s_down.Add(key);
		}
		public static void Release(KeyCode key) { Input.s_held.Remove(key); }
		public static void MoveMouse(float x, float y) { Input.s_mouse = new Vector3(x, y, 0.0f); }

		// One frame.
		public static void Step() {
			Time.frameCount++;
			Time.time += Time.deltaTime;
			foreach (Component c in s_components.ToArray()) {
				if (!c.m_started && Active(c)) {
					c.m_started = true;
					if (Call(c, "Start") is IEnumerator routine) ((MonoBehaviour)c).StartCoroutine(routine);
				}
			}
			for (s_fixedTime += Time.deltaTime; s_fixedTime >= Time.fixedDeltaTime; s_fixedTime -= Time.fixedDeltaTime) {
				foreach (Component c in s_components.ToArray()) if (c.m_started && Active(c)) Call(c, "FixedUpdate");
				foreach (Component c in s_components.ToArray()) if (c is Rigidbody body && Active(c)) body.Move(Time.fixedDeltaTime);
			}
			foreach (Component c in s_components.ToArray()) {
				if (c.m_started && Active(c)) Call(c, "Update");
			}
			foreach (Coroutine co in s_coroutines.ToArray()) {
				if (!co.m_owner || !co.m_owner.gameObject.activeInHierarchy) s_coroutines.Remove(co);
				else if (Time.frameCount > co.m_frame && Time.time >= co.m_wait && !Resume(co)) s_coroutines.Remove(co);
			}
			foreach (Coroutine invoke in s_invokes.ToArray()) {
				if (Time.time >= invoke.m_wait) {
					s_invokes.Remove(invoke);
					if (invoke.m_owner) Call(invoke.m_owner, invoke.m_method);
				}
			}
			Input.s_down.Clear();
			FlushDestroys();
			if (s_loadScene != null) {
				string scene = s_loadScene;
				s_loadScene = null;
				Load(scene);
			}
		}

		// Steps frames until the given game seconds have passed.
		public static void Run(float seconds) {
			for (float end = Time.time + seconds - Time.deltaTime * 0.5f; Time.time < end;) Step();
		}

		// Prints the screen: every active text, image fill, slider and toggle, and the loops that play.
		public static void Show() {
			Print("screen:");
			foreach (Component c in s_components.ToArray()) {
				if (c.m_awoken && c.gameObject.activeInHierarchy && c.Shown != null) Print("  " + c.GetType().Name + " " + c.name + ": " + c.Shown);
			}
		}

		// Drops the untyped part of rich text, then its tags, leaving what a player reads.
		internal static string Visible(string text) {
			return Regex.Replace(Regex.Replace(text, "<color=#0000>.*?</color>", ""), "<[^>]*>", "");
		}

		internal static void Print(string line) {
			Output?.WriteLine(Time.time.ToString("F2").PadLeft(7) + "  " + line);
		}

		internal static bool Active(Component c) {
			return !c.m_destroyed && c.m_awoken && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled);
		}

		internal static GameObject GameObjectOf(Object o) {
			return o as GameObject ?? ((Component)o).gameObject;
		}

		// Awake runs once, when the object is active in the scene, held while a scene builds or an
		// object is cloned.
		internal static void Awaken(Component c) {
			if (s_hold > 0) {
				s_pending.Add(c);
			} else if (!c.m_awoken && !c.m_destroyed && c.gameObject.m_inScene && c.gameObject.activeInHierarchy) {
				c.m_awoken = true;
				Call(c, "Awake");
			}
		}

		internal static void AwakenTree(GameObject go) {
			foreach (Component c in go.m_components.ToArray()) Awaken(c);
			foreach (Transform child in go.transform.m_children.ToArray()) AwakenTree(child.gameObject);
		}

		static void Release() {
			if (--s_hold == 0) {
				Component[] pending = s_pending.ToArray();
				s_pending.Clear();
				foreach (Component c in pending) Awaken(c);
			}
		}

		// Calls a script's method by name, private ones included; NoMethod when it has none.
		internal static object Call(Component c, string method, params object[] args) {
			Type type = c.GetType();
			if (!(c is MonoBehaviour)) return NoMethod;
			if (!s_methods.TryGetValue((type, method), out MethodInfo info)) {
				for (Type t = type; info == null && t != typeof(MonoBehaviour); t = t.BaseType) {
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (m.Name == method && info == null) info = m;
					}
				}
				s_methods[(type, method)] = info;
			}
			if (info == null) return NoMethod;
			try {
				return info.Invoke(c, info.GetParameters().Length == 0 ? null : args);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		internal static bool Resume(Coroutine co) {
			try {
				if (!co.m_routine.MoveNext()) return false;
			} catch (Exception e) {
				Debug.LogException(e);
				return false;
			}
			co.m_wait = co.m_routine.Current is WaitForSeconds wait ? Time.time + wait.m_Seconds : 0.0f;
			co.m_frame = Time.frameCount;
			return true;
		}

		// Clones a GameObject's whole hierarchy, or the one a component sits on: new components
		// with their serialized fields copied, references inside the hierarchy pointed at the
		// clone's own objects and outside ones kept. Awake runs once the clone is complete.
		internal static T Clone<T>(T original, Transform parent, bool worldPositionStays, Pose? pose) where T : Object {
			GameObject source = GameObjectOf(original);
			var map = new Dictionary<Object, Object>();
			++s_hold;
			GameObject root = CloneTree(source, parent, map);
			root.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map) {
				if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
			}
			if (pose.HasValue) {
				root.transform.position = pose.Value.position;
				root.transform.rotation = pose.Value.rotation;
			} else if (parent != null && worldPositionStays) {
				root.transform.position = source.transform.position;
				root.transform.rotation = source.transform.rotation;
			}
			Release();
			return (T)map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map) {
			var go = new GameObject(source.name, source.transform.GetType()) { tag = source.tag, layer = source.layer };
			go.transform.SetParent(parent, false);
			if (!source.activeSelf) go.SetActive(false);
			map[source] = go;
			map[source.transform] = go.transform;
			for (int i = 1; i < source.m_components.Count; ++i) map[source.m_components[i]] = go.AddComponent(source.m_components[i].GetType());
			foreach (Transform child in source.transform.m_children) CloneTree(child.gameObject, go.transform, map);
			return go;
		}

		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map) {
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType) {
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					bool serialized = field.IsPublic ? !field.IsNotSerialized : field.IsDefined(typeof(SerializeField), false);
					if (serialized && !typeof(Delegate).IsAssignableFrom(field.FieldType)) field.SetValue(to, Remap(field.GetValue(from), map));
				}
			}
		}

		static object Remap(object value, Dictionary<Object, Object> map) {
			if (value is Object o) return o != null && map.TryGetValue(o, out Object mapped) ? mapped : value;
			if (value is Object[] array) {
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; ++i) copy.SetValue(Remap(array[i], map), i);
				return copy;
			}
			return value;
		}

		static void FlushDestroys() {
			while (s_destroy.Count > 0) {
				Object[] doomed = s_destroy.ToArray();
				s_destroy.Clear();
				foreach (Object o in doomed) if (o) DestroyNow(o);
			}
		}

		static void DestroyNow(Object o) {
			o.m_destroyed = true;
			if (o is GameObject go) {
				foreach (Transform child in go.transform.m_children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.m_components) {
					c.m_destroyed = true;
					s_components.Remove(c);
				}
				go.transform.parent?.m_children.Remove(go.transform);
				s_objects.Remove(go);
			} else if (o is Component c) {
				c.gameObject.m_components.Remove(c);
				s_components.Remove(c);
			}
		}
	}
}
