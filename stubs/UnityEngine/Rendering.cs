// Stand-in for the Unity engine, not Unity's code: cameras and images, audio, logging and the
// plain components the game only sets. There is no real renderer: Camera.Render draws each pixel
// as a grey that darkens with the distance to the box its ray hits, or the background colour.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Camera : Behaviour {
		public float fieldOfView = 60.0f;
		public bool orthographic;
		public float orthographicSize = 5.0f;
		public Color backgroundColor = Color.black;
		public RenderTexture targetTexture;

		// The first active camera tagged MainCamera.
		public static Camera main {
			get {
				foreach (Camera camera in FindObjectsOfType<Camera>()) if (camera.enabled && camera.tag == "MainCamera") return camera;
				return null;
			}
		}
		public int pixelWidth { get { return targetTexture ? targetTexture.width : Screen.width; } }
		public int pixelHeight { get { return targetTexture ? targetTexture.height : Screen.height; } }
		public float aspect { get { return (float)pixelWidth / pixelHeight; } }

		public Vector3 ScreenToViewportPoint(Vector3 position) {
			return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);
		}
		// The point position.z in front of the camera; orthographic cameras span their size.
		public Vector3 ScreenToWorldPoint(Vector3 position) {
			Vector3 v = ScreenToViewportPoint(position);
			float half = orthographic ? orthographicSize : position.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return transform.position + transform.rotation * new Vector3((v.x * 2.0f - 1.0f) * half * aspect, (v.y * 2.0f - 1.0f) * half, position.z);
		}
		public Ray ScreenPointToRay(Vector3 position) {
			position.z = 1.0f;
			return new Ray(transform.position, ScreenToWorldPoint(position) - transform.position);
		}

		// Draws the view, passes it through each enabled script's OnRenderImage and puts the result
		// in targetTexture.
		public void Render() {
			var image = RenderTexture.GetTemporary(pixelWidth, pixelHeight);
			for (int y = 0; y < image.height; ++y) {
				for (int x = 0; x < image.width; ++x) {
					bool hit = Physics.Raycast(ScreenPointToRay(new Vector3(x + 0.5f, y + 0.5f)), out RaycastHit info);
					image.pixels[y * image.width + x] = hit ? Color.white * (10.0f / (10.0f + info.distance)) : backgroundColor;
				}
			}
			foreach (Component c in gameObject.m_components.ToArray()) {
				if (c is MonoBehaviour effect && effect.enabled) {
					var result = RenderTexture.GetTemporary(image.width, image.height);
					if (Host.Call(effect, "OnRenderImage", image, result) != Host.NoMethod) image = result;
				}
			}
			if (targetTexture) Graphics.Blit(image, targetTexture);
		}
	}

	public enum FilterMode { Point, Bilinear, Trilinear }

	public class RenderTexture : Object {
		public readonly int width, height;
		public FilterMode filterMode = FilterMode.Bilinear;
		// Row by row from the bottom left.
		public readonly Color[] pixels;
		public RenderTexture(int width, int height, int depth = 0) {
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0) { return new RenderTexture(width, height, depthBuffer); }
		public static void ReleaseTemporary(RenderTexture temp) { }
	}

	public static class Graphics {
		// Copies source into dest, each pixel taking the nearest source pixel.
		public static void Blit(RenderTexture source, RenderTexture dest) {
			for (int y = 0; y < dest.height; ++y) {
				for (int x = 0; x < dest.width; ++x) {
					dest.pixels[y * dest.width + x] = source.pixels[y * source.height / dest.height * source.width + x * source.width / dest.width];
				}
			}
		}
	}

	public static class SystemInfo {
		public static bool supportsImageEffects { get { return true; } }
	}

	public static class Application {
		public static bool isEditor { get { return false; } }
	}

	public static class Debug {
		public static void Log(object message) { Host.Print("log " + message); }
		public static void LogError(object message) { Host.Print("error " + message); }
		public static void LogException(Exception exception) {
			Host.Exceptions.Add(exception);
			Host.Print("exception " + exception);
		}
	}

	public class AudioClip : Object {
		public float length { get; private set; }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	// Plays until its clip's length has passed, unless it loops; the screen lists the loops that play.
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1.0f;
		public bool loop;
		float m_startTime;
		bool m_playing;

		public bool isPlaying { get { return m_playing && clip != null && (loop || Time.time - m_startTime < clip.length); } }
		public void Play() {
			m_playing = true;
			m_startTime = Time.time;
			Host.Print("sound " + (clip ? clip.name : "(no clip)"));
		}
		public void Stop() { m_playing = false; }
		internal override string Shown { get { return isPlaying && loop ? clip.name : null; } }
	}

	public class Animator : Behaviour {
		readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();
		public void SetFloat(string name, float value) { m_floats[name] = value; }
	}

	public class LineRenderer : Component {
		public Vector3[] positions = new Vector3[2];
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}

	// Renders a unit cube; bounds is its box in world space.
	public class MeshRenderer : Component {
		public Bounds bounds {
			get {
				var box = new Bounds(transform.TransformPoint(Vector3.zero), Vector3.zero);
				for (int i = 0; i < 8; ++i) box.Encapsulate(transform.TransformPoint(new Vector3((i & 1) - 0.5f, (i >> 1 & 1) - 0.5f, (i >> 2) - 0.5f)));
				return box;
			}
		}
	}

	public class TextMesh : Component {
		public string text = "";
		internal override string Shown { get { return text; } }
	}
}
