// Stand-in for the Unity engine's math types, not the engine: vectors, quaternion, colour, rect and Mathf,
// computed with System.Numerics.
using System;
using N = System.Numerics;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero => new Vector2(0, 0);
		public float magnitude => (float)Math.Sqrt(x * x + y * y);
		public void Normalize() { float m = magnitude; if (m > 1e-5f) { x /= m; y /= m; } else { x = 0; y = 0; } }
		public static float SqrMagnitude(Vector2 v) => v.x * v.x + v.y * v.y;
		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public override string ToString() => $"({x:F2}, {y:F2})";
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
		internal Vector3(N.Vector3 v) : this(v.X, v.Y, v.Z) { }
		internal N.Vector3 N => new N.Vector3(x, y, z);
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 right => new Vector3(1, 0, 0);
		public float magnitude => N.Length();
		public void Normalize() { float m = magnitude; this = m > 1e-5f ? this / m : zero; }
		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDelta)
		{
			Vector3 d = target - current;
			float m = d.magnitude;
			return m <= maxDelta || m == 0 ? target : current + d / m * maxDelta;
		}
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.N + b.N);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.N - b.N);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.N * d);
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.N / d);
		public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
		public override bool Equals(object o) => o is Vector3 v && this == v;
		public override int GetHashCode() => N.GetHashCode();
		public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
	}

	public struct Quaternion
	{
		internal N.Quaternion q;
		internal Quaternion(N.Quaternion q) { this.q = q; }
		public static Quaternion identity => new Quaternion(N.Quaternion.Identity);
		/// <summary>Rotation by z, then x, then y degrees, as Unity applies Euler angles.</summary>
		public static Quaternion Euler(Vector3 e)
		{
			const float r = (float)(Math.PI / 180);
			return new Quaternion(N.Quaternion.CreateFromAxisAngle(N.Vector3.UnitY, e.y * r) * N.Quaternion.CreateFromAxisAngle(N.Vector3.UnitX, e.x * r) * N.Quaternion.CreateFromAxisAngle(N.Vector3.UnitZ, e.z * r));
		}
		/// <summary>
		/// Each product is normalized here, which Unity's quaternion multiplication does not do.
		/// </summary>
		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(N.Quaternion.Normalize(a.q * b.q));
		public static Vector3 operator *(Quaternion a, Vector3 v) => new Vector3(N.Vector3.Transform(v.N, a.q));
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white => new Color(1, 1, 1);
		public static Color yellow => new Color(1, 0.92f, 0.016f);
		public static Color red => new Color(1, 0, 0);
		public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public static class Mathf
	{
		public static float Abs(float f) => Math.Abs(f);
		public static int Abs(int i) => Math.Abs(i);
		public static float Max(float a, float b) => Math.Max(a, b);
		public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
		public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
		public static float Clamp01(float v) => Clamp(v, 0, 1);
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
		public static int RoundToInt(float f) => (int)Math.Round(f, MidpointRounding.ToEven);
		public static int CeilToInt(float f) => (int)Math.Ceiling(f);
	}

	public static class Random
	{
		internal static System.Random rng = new System.Random();
		public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
		/// <summary>
		/// The result never reaches max here, unlike Unity, whose float Range can return max.
		/// </summary>
		public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
	}

	public enum Space { World, Self }
}
