// Stand-in for the Unity engine's cameras, renderers, screen capture, particles, animators and immediate-mode GUI,
// not the engine: nothing is drawn; each keeps the state that the game's scripts set and read.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	[Flags] public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public float aspect => (float)Screen.width / Screen.height;
		public DepthTextureMode depthTextureMode;
		public static Camera main => Engine.LiveBehaviours().OfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));
	}

	/// <summary>Bounds of a unit mesh under the transform's position and scale.</summary>
	public class Renderer : Behaviour
	{
		public Bounds bounds => new Bounds(transform.position, new Vector3(Math.Abs(transform.lossyScale.x), Math.Abs(transform.lossyScale.y), Math.Abs(transform.lossyScale.z)));
	}
	public class MeshRenderer : Renderer { }

	public static class ScreenCapture
	{
		/// <summary>The screen as a texture: blank here, since nothing is drawn.</summary>
		public static Texture2D CaptureScreenshotAsTexture() => new Texture2D(Screen.width, Screen.height);
	}

	public struct AnimatorStateInfo
	{
		internal string state;
		public bool IsName(string name) => state == name;
	}

	/// <summary>Keeps the state it was told to play and its parameters; triggers stay set until reset. The clip
	/// events that the scene sets run when their trigger is set: the method on the object's scripts, time seconds later.</summary>
	public class Animator : Behaviour
	{
		string state = "";
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		[SerializeField] (string trigger, string method, float time)[] clipEvents = { };
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => state = stateName;
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = state };
		public void SetBool(string name, bool value) => parameters[name] = value;
		public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && v is bool b && b;
		public void SetFloat(string name, float value) => parameters[name] = value;
		public float GetFloat(string name) => parameters.TryGetValue(name, out object v) && v is float f ? f : 0;
		public void SetTrigger(string name)
		{
			parameters[name] = true;
			foreach (var e in clipEvents.Where(e => e.trigger == name))
				foreach (MonoBehaviour script in gameObject.GetComponents<MonoBehaviour>())
					Engine.invokes.Add(new Engine.Invocation { owner = script, method = e.method, at = Time.time + e.time });
		}
		public void ResetTrigger(string name) => parameters[name] = false;
	}

	/// <summary>Emits at its emission rate while playing and moves the particles by their velocity.</summary>
	public class ParticleSystem : Behaviour
	{
		public struct Particle { public Vector3 position, velocity; public float remainingLifetime; }
		public struct MinMaxCurve { public float constant; public MinMaxCurve(float constant) { this.constant = constant; } }
		public struct MainModule
		{
			internal ParticleSystem ps;
			public int maxParticles { get => ps.maxParticles; set => ps.maxParticles = value; }
		}
		public struct EmissionModule
		{
			internal ParticleSystem ps;
			public MinMaxCurve rate { get => new MinMaxCurve(ps.rate); set => ps.rate = value.constant; }
		}

		int maxParticles = 1000;
		float startLifetime = 5, rate = 10, pending;
		readonly List<Particle> particles = new List<Particle>();
		public bool isPlaying { get; private set; } = true;

		public MainModule main => new MainModule { ps = this };
		public EmissionModule emission => new EmissionModule { ps = this };
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;

		public int GetParticles(Particle[] buffer)
		{
			int n = Math.Min(buffer.Length, particles.Count);
			particles.CopyTo(0, buffer, 0, n);
			return n;
		}
		public void SetParticles(Particle[] buffer, int size)
		{
			particles.Clear();
			particles.AddRange(buffer.Take(size));
		}

		void Update()
		{
			float dt = Time.deltaTime;
			for (int i = particles.Count - 1; i >= 0; i--)
			{
				Particle p = particles[i];
				p.remainingLifetime -= dt;
				p.position += p.velocity * dt;
				if (p.remainingLifetime <= 0) particles.RemoveAt(i); else particles[i] = p;
			}
			if (!isPlaying) return;
			for (pending += rate * dt; pending >= 1; pending--)
				if (particles.Count < maxParticles)
					particles.Add(new Particle { position = transform.position, remainingLifetime = startLifetime });
		}
	}

	public class GUIContent { public string text; public GUIContent(string text) { this.text = text; } }
	public class GUIStyle
	{
		public float lineHeight = 20;
		public float CalcHeight(GUIContent content, float width) => lineHeight * Math.Max(1, content.text.Split('\n').Length);
	}
	public class GUISkin { public GUIStyle label = new GUIStyle(); }

	/// <summary>Records the labels drawn in the frame's OnGUI, each with the colour it was drawn in.</summary>
	public static class GUI
	{
		public static Color color = Color.white;
		public static GUISkin skin = new GUISkin();
		public static readonly List<(Rect rect, string text, Color color)> drawn = new List<(Rect, string, Color)>();
		public static void Label(Rect position, string text) => drawn.Add((position, text, color));
	}
}
