// Stand-in for the Unity engine, not the engine: the vector, math and random types the code uses.
using System;
using System.Globalization;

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

		public Vector2 normalized
		{
			get
			{
				var magnitude = MathF.Sqrt(x * x + y * y);
				return magnitude > 1e-5f ? new Vector2(x / magnitude, y / magnitude) : new Vector2();
			}
		}

		public static Vector2 operator *(Vector2 v, float d) => new(v.x * d, v.y * d);

		public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);

		public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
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

		public static Vector3 zero => new();

		/// <summary>
		/// t is clamped to 0..1, as in the engine.
		/// </summary>
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Math.Clamp(t, 0f, 1f);
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);

		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
	}

	public static class Mathf
	{
		public static int Max(int a, int b) => Math.Max(a, b);
	}

	public static class Random
	{
		private static readonly System.Random _random = new();

		/// <summary>
		/// This stub never returns max, unlike Unity's float Range, which includes max.
		/// </summary>
		public static float Range(float min, float max) => min + (float)_random.NextDouble() * (max - min);
	}
}
