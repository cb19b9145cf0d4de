using System;
using UnityEngine;

namespace Rentetor.Tools
{
	public static class RandomHelper
	{
		/// <summary>
		/// A random point on the plane around center, at most intensity away from it.
		/// </summary>
		public static Vector3 NoisePosition(Vector3 center, float intensity)
		{
			var angle = UnityEngine.Random.Range(0f, 2f * MathF.PI);
			var distance = UnityEngine.Random.Range(0f, intensity);
			return center + new Vector3(MathF.Cos(angle) * distance, MathF.Sin(angle) * distance, 0);
		}
	}
}
