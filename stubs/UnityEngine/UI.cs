// Stand-in for the Unity engine, not Unity's code: UI widgets, navigation and scene loading. The
// NavMesh is a flat walkable ground at y = 0 with no obstacles, so every path is straight.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events {
	public class UnityEvent<T0> {
		readonly List<Action<T0>> m_calls = new List<Action<T0>>();
		public void AddListener(Action<T0> call) { m_calls.Add(call); }
		public void Invoke(T0 arg0) { foreach (Action<T0> call in m_calls.ToArray()) call(arg0); }
	}
}

namespace UnityEngine.UI {
	public class Graphic : MonoBehaviour {
		public Color color = Color.white;
	}

	public class Text : Graphic {
		public string text = "";
		internal override string Shown { get { return Host.Visible(text); } }
	}

	public class Image : Graphic {
		public float fillAmount = 1.0f;
		internal override string Shown { get { return fillAmount.ToString("F2"); } }
	}

	public class RawImage : Graphic {
		public Rect uvRect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
	}

	// onValueChanged is raised when the value changes, by code or by the player.
	public class Slider : MonoBehaviour {
		public float minValue = 0.0f;
		public float maxValue = 1.0f;
		[SerializeField] float m_Value;
		public UnityEvent<float> onValueChanged { get; } = new UnityEvent<float>();
		public float value {
			get { return m_Value; }
			set {
				value = Mathf.Clamp(value, minValue, maxValue);
				if (value != m_Value) {
					m_Value = value;
					onValueChanged.Invoke(value);
				}
			}
		}
		internal override string Shown { get { return m_Value.ToString("F2"); } }
	}

	public class Toggle : MonoBehaviour {
		[SerializeField] bool m_IsOn = true;
		public UnityEvent<bool> onValueChanged { get; } = new UnityEvent<bool>();
		public bool isOn {
			get { return m_IsOn; }
			set {
				if (value != m_IsOn) {
					m_IsOn = value;
					onValueChanged.Invoke(value);
				}
			}
		}
		public void SetIsOnWithoutNotify(bool value) {
			m_IsOn = value;
		}
		internal override string Shown { get { return m_IsOn ? "on" : "off"; } }
	}
}

namespace UnityEngine.AI {
	public struct NavMeshHit {
		public Vector3 position;
		public float distance;
		public bool hit;
	}

	public static class NavMesh {
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask) {
			float distance = Mathf.Abs(sourcePosition.y);
			hit = new NavMeshHit { position = new Vector3(sourcePosition.x, 0.0f, sourcePosition.z), distance = distance, hit = distance <= maxDistance };
			return hit.hit;
		}
	}

	public class NavMeshPath {
		public Vector3[] corners { get; internal set; } = new Vector3[0];
	}

	public class NavMeshAgent : Behaviour {
		public bool CalculatePath(Vector3 targetPosition, NavMeshPath path) {
			path.corners = new[] { transform.position, targetPosition };
			for (int i = 0; i < 2; ++i) path.corners[i].y = 0.0f;
			return true;
		}
	}
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		// Loads at the end of the frame the scene that the host registered under that name.
		public static void LoadScene(string sceneName) { Host.s_loadScene = sceneName; }
	}
}
