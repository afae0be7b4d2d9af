// Stand-in for the Unity engine, not Unity's code: box colliders, raycasts with layer masks,
// rigidbodies moved by their velocity (no gravity or collisions), layers and input axes read from
// the project's settings files.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public class Collider : Component { }

	// A box of the given size about center, in its transform's space.
	public class BoxCollider : Collider {
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		// A ray that starts inside the box does not hit it.
		internal bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hit) {
			hit = default(RaycastHit);
			Vector3 o = transform.InverseTransformPoint(origin) - center;
			Vector3 d = transform.InverseTransformPoint(origin + direction) - center - o;
			float near = 0.0f, far = maxDistance;
			int axis = -1;
			for (int i = 0; i < 3; ++i) {
				float half = Mathf.Abs(size[i]) * 0.5f;
				if (Mathf.Abs(d[i]) < 1e-9f) {
					if (Mathf.Abs(o[i]) > half) return false;
					continue;
				}
				float t1 = (-half - o[i]) / d[i], t2 = (half - o[i]) / d[i];
				if (t1 > t2) (t1, t2) = (t2, t1);
				if (t1 > near) {
					near = t1;
					axis = i;
				}
				far = Mathf.Min(far, t2);
				if (near > far) return false;
			}
			if (axis < 0) return false;
			Vector3 normal = Vector3.zero;
			normal[axis] = -Mathf.Sign(d[axis]);
			hit = new RaycastHit { point = origin + direction * near, normal = (transform.rotation * normal).normalized, distance = near, collider = this };
			return true;
		}
	}

	public struct RaycastHit {
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		/// <summary>
		/// Always gives the collider's own transform, while Unity gives the attached Rigidbody's
		/// transform when the collider has one.
		/// </summary>
		public Transform transform { get { return collider ? collider.transform : null; } }
	}

	public static class Physics {
		public const int DefaultRaycastLayers = ~(1 << 2);

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
			var hits = new List<RaycastHit>();
			direction.Normalize();
			foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>()) {
				if ((layerMask & (1 << box.gameObject.layer)) != 0 && box.Raycast(origin, direction, maxDistance, out RaycastHit hit)) hits.Add(hit);
			}
			return hits.ToArray();
		}
		// The nearest hit.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
			hitInfo = default(RaycastHit);
			hitInfo.distance = Mathf.Infinity;
			foreach (RaycastHit hit in RaycastAll(origin, direction, maxDistance, layerMask)) if (hit.distance < hitInfo.distance) hitInfo = hit;
			return hitInfo.collider != null;
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
			return Raycast(origin, direction, out RaycastHit hit, maxDistance, layerMask);
		}
	}

	[Serializable]
	public struct LayerMask {
		public int value;
		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
		// -1 for a name the project's TagManager.asset does not list.
		public static int NameToLayer(string layerName) { return Array.IndexOf(ProjectSettings.Layers, layerName); }
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
		// Radians per second about its direction.
		public Vector3 angularVelocity;

		internal void Move(float deltaTime) {
			transform.position += velocity * deltaTime;
			transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * deltaTime * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
		}
	}

	// Reads ProjectSettings/*.asset beside the program, in Unity's text format.
	static class ProjectSettings {
		static string[] s_layers;
		static Dictionary<string, KeyCode[]> s_axes;

		static string[] Read(string file) {
			return File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "ProjectSettings", file));
		}

		internal static string[] Layers {
			get {
				if (s_layers == null) {
					var layers = new List<string>();
					bool inList = false;
					foreach (string line in Read("TagManager.asset")) {
						if (inList && line.StartsWith("  -")) layers.Add(line.Substring(3).Trim());
						else inList = line.Trim() == "layers:";
					}
					s_layers = layers.ToArray();
				}
				return s_layers;
			}
		}

		// Each axis's negative and positive key.
		internal static Dictionary<string, KeyCode[]> Axes {
			get {
				if (s_axes == null) {
					s_axes = new Dictionary<string, KeyCode[]>();
					KeyCode[] keys = null;
					foreach (string line in Read("InputManager.asset")) {
						string[] parts = line.Trim().Split(':', 2);
						string value = parts.Length > 1 ? parts[1].Trim() : "";
						if (parts[0] == "m_Name") s_axes[value] = keys = new KeyCode[2];
						else if (parts[0] == "negativeButton") keys[0] = Enum.Parse<KeyCode>(value, true);
						else if (parts[0] == "positiveButton") keys[1] = Enum.Parse<KeyCode>(value, true);
					}
				}
				return s_axes;
			}
		}
	}
}
