// Stand-in for the Unity engine, not Unity's code: the object model. Objects, GameObjects,
// components, transforms and coroutines do what Unity's scripting reference describes for the
// members the game calls; Host runs them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		internal bool m_destroyed;
		string m_name;

		public virtual string name { get { return m_name; } set { m_name = value; } }

		static bool Alive(Object o) { return (object)o != null && !o.m_destroyed; }
		public static implicit operator bool(Object o) { return Alive(o); }
		// A destroyed object equals null, as in Unity.
		public static bool operator ==(Object a, Object b) { return Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true; }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && !Alive(this)); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static T Instantiate<T>(T original) where T : Object { return Host.Clone(original, null, false, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			return Host.Clone(original, null, false, new Pose(position, rotation));
		}
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays = true) where T : Object {
			return Host.Clone(original, parent, worldPositionStays, null);
		}
		public static void Destroy(Object obj) { Host.s_destroy.Add(obj); }
		public static void DontDestroyOnLoad(Object target) { Host.GameObjectOf(target).m_keep = true; }

		public static Object FindObjectOfType(Type type) {
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		// Active scene objects of the type, as an array of that type.
		public static Object[] FindObjectsOfType(Type type) {
			var found = new List<Object>();
			foreach (GameObject go in Host.s_objects) {
				if (!go.m_destroyed && go.activeInHierarchy) {
					if (type.IsInstanceOfType(go)) found.Add(go);
					foreach (Component c in go.m_components) if (type.IsInstanceOfType(c)) found.Add(c);
				}
			}
			Array array = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; ++i) array.SetValue(found[i], i);
			return (Object[])array;
		}
		public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }
	}

	public struct Pose {
		public Vector3 position;
		public Quaternion rotation;
		public Pose(Vector3 position, Quaternion rotation) { this.position = position; this.rotation = rotation; }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object {
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_inScene = true;
		internal bool m_keep;
		bool m_active = true;
		public string tag = "Untagged";
		public int layer;

		// A RectTransform among the components replaces the Transform, as on a UI object.
		public GameObject(string name = "New Game Object", params Type[] components) {
			this.name = name;
			Host.s_objects.Add(this);
			AddComponent(Array.IndexOf(components, typeof(RectTransform)) >= 0 ? typeof(RectTransform) : typeof(Transform));
			foreach (Type type in components) if (!typeof(Transform).IsAssignableFrom(type)) AddComponent(type);
		}

		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_active; } }
		public bool activeInHierarchy { get { return m_active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value) {
			m_active = value;
			if (value) Host.AwakenTree(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) {
			var component = (Component)Activator.CreateInstance(type, true);
			component.gameObject = this;
			if (component is Transform t) transform = t;
			m_components.Add(component);
			if (m_inScene) {
				Host.s_components.Add(component);
				Host.Awaken(component);
			}
			return component;
		}

		public T GetComponent<T>() {
			foreach (Component c in m_components) if (c is T t) return t;
			return default(T);
		}
		public T GetComponentInChildren<T>() {
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
			var found = new List<T>();
			Collect(found, includeInactive);
			return found.ToArray();
		}
		void Collect<T>(List<T> found, bool includeInactive) {
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in m_components) if (c is T t) found.Add(t);
			foreach (Transform child in transform.m_children) child.gameObject.Collect(found, includeInactive);
		}
		public T GetComponentInParent<T>() {
			for (Transform t = transform; t != null; t = t.parent) {
				if (t.gameObject.activeInHierarchy && t.gameObject.GetComponent<T>() is T found) return found;
			}
			return default(T);
		}

		// Calls the named method, private ones included, on every script of this object.
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			bool received = false;
			// This sends to every script whether or not the object is active in the hierarchy,
			// while Unity sends no messages to inactive objects.
			foreach (Component c in m_components.ToArray()) received |= c is MonoBehaviour && Host.Call(c, methodName, value) != Host.NoMethod;
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			if (!activeInHierarchy) return;
			// Each node sends with DontRequireReceiver, so the options argument never takes effect
			// and nothing is logged when no script in the tree receives the message, whereas Unity
			// logs an error for RequireReceiver.
			SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
			foreach (Transform child in transform.m_children.ToArray()) child.gameObject.BroadcastMessage(methodName, parameter, options);
		}
	}

	public class Component : Object {
		internal bool m_awoken;
		internal bool m_started;

		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		/// <summary>
		/// Any string is stored as it is, unlike Unity, which raises an error when the tag is not
		/// defined in the project.
		/// </summary>
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			gameObject.SendMessage(methodName, value, options);
		}
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			gameObject.BroadcastMessage(methodName, parameter, options);
		}
		// What a player sees of this component, for Host.Show; null for what shows nothing.
		internal virtual string Shown { get { return null; } }
	}

	public class Behaviour : Component {
		[SerializeField] bool m_Enabled = true;
		/// <summary>
		/// The setter only stores the flag; unlike Unity, it calls no OnEnable or OnDisable.
		/// </summary>
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
	}

	public class MonoBehaviour : Behaviour {
		public Coroutine StartCoroutine(IEnumerator routine) {
			var coroutine = new Coroutine { m_owner = this, m_routine = routine };
			if (Host.Resume(coroutine)) Host.s_coroutines.Add(coroutine);
			return coroutine;
		}
		public void Invoke(string methodName, float time) {
			Host.s_invokes.Add(new Coroutine { m_owner = this, m_method = methodName, m_wait = Time.time + time });
		}
	}

	public class ScriptableObject : Object {
		/// <summary>
		/// Only constructs the object, whereas Unity's CreateInstance also runs the instance's
		/// Awake and OnEnable.
		/// </summary>
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)Activator.CreateInstance(typeof(T), true); }
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}
	// A running coroutine, or a pending Invoke when m_method is set.
	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		internal string m_method;
		internal float m_wait;
		internal int m_frame;
	}

	public class Transform : Component, IEnumerable {
		[SerializeField] Vector3 m_LocalPosition;
		[SerializeField] Quaternion m_LocalRotation = Quaternion.identity;
		[SerializeField] Vector3 m_LocalScale = Vector3.one;
		Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();

		public Transform parent { get { return m_parent; } set { SetParent(value); } }
		public void SetParent(Transform parent, bool worldPositionStays = true) {
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			m_parent?.m_children.Remove(this);
			m_parent = parent;
			parent?.m_children.Add(this);
			// Only world position and rotation are restored, and localScale is left as it was,
			// whereas Unity also adjusts localScale to keep the world scale.
			if (worldPositionStays) {
				position = worldPosition;
				rotation = worldRotation;
			}
		}
		public int childCount { get { return m_children.Count; } }
		public Transform GetChild(int index) { return m_children[index]; }
		public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
		public Vector3 position {
			get { return m_parent ? m_parent.TransformPoint(m_LocalPosition) : m_LocalPosition; }
			set { m_LocalPosition = m_parent ? m_parent.InverseTransformPoint(value) : value; }
		}
		public Quaternion rotation {
			get { return m_parent ? m_parent.rotation * m_LocalRotation : m_LocalRotation; }
			set { m_LocalRotation = m_parent ? Quaternion.Inverse(m_parent.rotation) * value : value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint(Vector3 point) {
			point = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, point);
			return m_parent ? m_parent.TransformPoint(point) : point;
		}
		public Vector3 InverseTransformPoint(Vector3 point) {
			if (m_parent) point = m_parent.InverseTransformPoint(point);
			point = Quaternion.Inverse(m_LocalRotation) * (point - m_LocalPosition);
			return new Vector3(point.x / m_LocalScale.x, point.y / m_LocalScale.y, point.z / m_LocalScale.z);
		}
		public void RotateAround(Vector3 point, Vector3 axis, float angle) {
			Quaternion turn = Quaternion.AngleAxis(angle, axis);
			position = point + turn * (position - point);
			rotation = turn * rotation;
		}
	}

	public class RectTransform : Transform {
		public enum Axis { Horizontal, Vertical }
		[SerializeField] Vector2 m_SizeDelta = new Vector2(100.0f, 100.0f);
		public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
		public void SetSizeWithCurrentAnchors(Axis axis, float size) {
			// Writes the size straight into sizeDelta, which matches Unity only when the anchors
			// meet on that axis, because this stub has no anchors.
			if (axis == Axis.Horizontal) m_SizeDelta.x = size; else m_SizeDelta.y = size;
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	public abstract class PropertyAttribute : Attribute { }
	public class HeaderAttribute : PropertyAttribute {
		public HeaderAttribute(string header) { }
	}
	public sealed class ExecuteInEditMode : Attribute { }
	public sealed class AddComponentMenu : Attribute {
		public AddComponentMenu(string menuName) { }
	}
}
