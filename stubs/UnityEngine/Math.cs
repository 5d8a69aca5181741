// Stand-in for the Unity engine (not Unity itself): the value types and maths that the game's
// scripts use.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		/// <summary>
		/// Compares exactly. Unity's Vector2 equality treats vectors closer than about 1e-5 as
		/// equal.
		/// </summary>
		public static bool operator ==(Vector2 a, Vector2 b) { return a.x == b.x && a.y == b.y; }
		public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public override bool Equals(object other) { return other is Vector2 v && this == v; }
		public override int GetHashCode() { return HashCode.Combine(x, y); }
		public override string ToString() { return "(" + x.ToString("F1") + ", " + y.ToString("F1") + ")"; }
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public Vector3(float x, float y) : this(x, y, 0)
		{
		}

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			return a + (b - a) * t;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return a * d; }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).magnitude < 1e-5f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals(object other) { return other is Vector3 v && this == v; }
		public override int GetHashCode() { return HashCode.Combine(x, y, z); }
		public override string ToString() { return "(" + x.ToString("F1") + ", " + y.ToString("F1") + ", " + z.ToString("F1") + ")"; }
	}

	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			float half = angle * Mathf.Deg2Rad * 0.5f;
			Vector3 n = axis / axis.magnitude * (float)Math.Sin(half);
			return new Quaternion(n.x, n.y, n.z, (float)Math.Cos(half));
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a = 1f)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color black { get { return new Color(0, 0, 0, 1); } }
		public static Color magenta { get { return new Color(1, 0, 1, 1); } }
		public static Color clear { get { return new Color(0, 0, 0, 0); } }

		public static Color Lerp(Color a, Color b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}

		public static Color operator *(Color c, float d) { return new Color(c.r * d, c.g * d, c.b * d, c.a * d); }
		/// <summary>
		/// Sums the four absolute differences and tests the sum against 1e-4. Unity compares
		/// colours as four-component vectors with a distance tolerance near 1e-5, so nearly equal
		/// colours can compare differently here.
		/// </summary>
		public static bool operator ==(Color x, Color y) { return Math.Abs(x.r - y.r) + Math.Abs(x.g - y.g) + Math.Abs(x.b - y.b) + Math.Abs(x.a - y.a) < 1e-4f; }
		public static bool operator !=(Color x, Color y) { return !(x == y); }
		public override bool Equals(object other) { return other is Color c && this == c; }
		public override int GetHashCode() { return HashCode.Combine(r, g, b, a); }
		public override string ToString() { return "RGBA(" + r.ToString("F3") + ", " + g.ToString("F3") + ", " + b.ToString("F3") + ", " + a.ToString("F3") + ")"; }
	}

	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public bool Contains(Vector2 point)
		{
			return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
		}

		public static bool operator ==(Rect a, Rect b) { return a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height; }
		public static bool operator !=(Rect a, Rect b) { return !(a == b); }
		public override bool Equals(object other) { return other is Rect r && this == r; }
		public override int GetHashCode() { return HashCode.Combine(x, y, width, height); }
		public override string ToString() { return "(x:" + x.ToString("F2") + ", y:" + y.ToString("F2") + ", width:" + width.ToString("F2") + ", height:" + height.ToString("F2") + ")"; }
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Infinity = float.PositiveInfinity;
		public const float Deg2Rad = PI / 180f;

		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
	}

	/// <summary>
	/// Draws from one generator that Engine.Reset seeds, so runs repeat.
	/// </summary>
	public static class Random
	{
		/// <summary>
		/// NextDouble never returns 1, so this value lies in [0, 1). Unity's Random.value can also
		/// return 1.
		/// </summary>
		public static float value { get { return (float)Engine.random.NextDouble(); } }

		public static int Range(int min, int max)
		{
			if (max == min)
				return min;
			if (max < min)
				return max + 1 + Engine.random.Next(min - max);
			return Engine.random.Next(min, max);
		}

		public static float Range(float min, float max)
		{
			// Because value stays below 1, max itself is never returned when min < max. Unity's
			// float Range includes max.
			return min + value * (max - min);
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				Vector2 p;
				do
				{
					p = new Vector2(value * 2f - 1f, value * 2f - 1f);
				}
				while (p.magnitude > 1f);
				return p;
			}
		}

		public static void InitState(int seed)
		{
			Engine.random = new System.Random(seed);
		}
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction;
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
		public float distance;
		public Vector3 point;
	}
}
