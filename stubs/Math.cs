// Stand-in for the game engine's maths types (vectors, colours, bounds, Mathf, Random); no part of
// the game.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public static Vector2 zero => new Vector2(0, 0);
		public static Vector2 one => new Vector2(1, 1);

		/// <summary>
		/// Any index other than 0 gives y here; Unity throws for an index outside 0 and 1.
		/// </summary>
		public float this[int i] => i == 0 ? x : y;
		public float magnitude => MathF.Sqrt(x * x + y * y);
		public Vector2 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }

		public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;

		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static Vector2 operator *(float d, Vector2 a) => new Vector2(a.x * d, a.y * d);
		public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
		public static bool operator ==(Vector2 a, Vector2 b) { float dx = a.x - b.x, dy = a.y - b.y; return dx * dx + dy * dy < 1e-10f; }
		public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

		public override bool Equals(object other) => other is Vector2 v && x == v.x && y == v.y;
		public override int GetHashCode() => HashCode.Combine(x, y);
		public override string ToString() => $"({x:0.##}, {y:0.##})";
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);

		public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }

		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp(t, 0, 1); return a + (b - a) * t; }

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator *(float d, Vector3 a) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
		public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

		public override bool Equals(object other) => other is Vector3 v && x == v.x && y == v.y && z == v.z;
		public override int GetHashCode() => HashCode.Combine(x, y, z);
		public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
	}

	public struct Vector4
	{
		public float x, y, z, w;

		public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) : this(r, g, b, 1) { }

		public static Color white => new Color(1, 1, 1, 1);
		public static Color cyan => new Color(0, 1, 1, 1);
		public static Color gray => new Color(0.5f, 0.5f, 0.5f, 1);

		public static Color operator *(Color c, float d) => new Color(c.r * d, c.g * d, c.b * d, c.a * d);
		public static Color operator /(Color c, float d) => new Color(c.r / d, c.g / d, c.b / d, c.a / d);
		/// <summary>
		/// Colours count as equal here within a total difference of 1e-4 over the four channels;
		/// Unity compares them as four-part vectors within 1e-5 in length.
		/// </summary>
		public static bool operator ==(Color l, Color r) => MathF.Abs(l.r - r.r) + MathF.Abs(l.g - r.g) + MathF.Abs(l.b - r.b) + MathF.Abs(l.a - r.a) < 1e-4f;
		public static bool operator !=(Color l, Color r) => !(l == r);

		/// <summary>
		/// Equals uses the same tolerance here, while Unity's Equals compares each channel exactly.
		/// </summary>
		public override bool Equals(object other) => other is Color c && this == c;
		public override int GetHashCode() => HashCode.Combine(r, g, b, a);
		public override string ToString() => $"RGBA({r:0.###}, {g:0.###}, {b:0.###}, {a:0.###})";
	}

	public struct Bounds
	{
		public Vector3 center;
		public Vector3 size;

		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }

		public Vector3 extents => size * 0.5f;

		public bool Intersects(Bounds other)
		{
			Vector3 aMin = center - extents, aMax = center + extents, bMin = other.center - other.extents, bMax = other.center + other.extents;
			return aMin.x <= bMax.x && aMax.x >= bMin.x && aMin.y <= bMax.y && aMax.y >= bMin.y && aMin.z <= bMax.z && aMax.z >= bMin.z;
		}
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public static class Mathf
	{
		public const float PI = MathF.PI;

		public static float Round(float f) => MathF.Round(f);
		public static float Floor(float f) => MathF.Floor(f);
		public static float Abs(float f) => MathF.Abs(f);
		public static int Abs(int i) => Math.Abs(i);
		public static float Sin(float f) => MathF.Sin(f);
		public static float Max(float a, float b) => a > b ? a : b;
		public static float Min(float a, float b) => a < b ? a : b;
		public static int Min(int a, int b) => a < b ? a : b;
		public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
		public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0, 1);

		// Gradient noise on a unit grid: a pseudo-random unit gradient at each corner, blended with a
		// quintic fade, shifted from about -0.7..0.7 to about 0..1.
		public static float PerlinNoise(float x, float y)
		{
			double fx = Math.Floor(x), fy = Math.Floor(y);
			double dx = x - fx, dy = y - fy;
			long ix = (long)fx, iy = (long)fy;
			double u = Fade(dx), v = Fade(dy);
			double n00 = Corner(ix, iy, dx, dy), n10 = Corner(ix + 1, iy, dx - 1, dy);
			double n01 = Corner(ix, iy + 1, dx, dy - 1), n11 = Corner(ix + 1, iy + 1, dx - 1, dy - 1);
			double n = Lerp(Lerp(n00, n10, u), Lerp(n01, n11, u), v);
			return (float)(0.5 + n * 0.7071);
		}

		static double Fade(double t) => t * t * t * (t * (t * 6 - 15) + 10);
		static double Lerp(double a, double b, double t) => a + (b - a) * t;

		static double Corner(long ix, long iy, double dx, double dy)
		{
			ulong h = (ulong)ix * 0x9E3779B97F4A7C15UL ^ (ulong)iy * 0xC2B2AE3D27D4EB4FUL;
			h ^= h >> 29; h *= 0xBF58476D1CE4E5B9UL; h ^= h >> 32;
			double angle = (h % 65536) / 65536.0 * 2 * Math.PI;
			return Math.Cos(angle) * dx + Math.Sin(angle) * dy;
		}
	}

	public static class Random
	{
		static int seedValue;
		/// <summary>
		/// The generator starts from a fixed state, so every run gives the same numbers until seed
		/// is set; Unity seeds its generator differently at each start, and its generator yields
		/// other numbers for the same seed.
		/// </summary>
		static ulong state = 0x2545F4914F6CDD1DUL;

		// Setting the seed restarts the sequence, so the same seed gives the same numbers.
		public static int seed
		{
			get => seedValue;
			set { seedValue = value; state = (ulong)(uint)value * 0x9E3779B97F4A7C15UL + 0x2545F4914F6CDD1DUL; }
		}

		static uint Next()
		{
			state ^= state << 13; state ^= state >> 7; state ^= state << 17;
			return (uint)(state >> 32);
		}

		// The top is excluded.
		public static int Range(int min, int max) => max <= min ? min : min + (int)(Next() % (uint)(max - min));

		// Both ends may be returned.
		public static float Range(float min, float max) => min + (max - min) * (Next() / (float)uint.MaxValue);
	}
}
