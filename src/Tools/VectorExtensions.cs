using UnityEngine;

namespace Rentetor.Tools
{
	public static class VectorExtensions
	{
		/// <summary>
		/// Multiplies each component by its own factor.
		/// </summary>
		public static Vector3 Multiply(this Vector3 vector, float x, float y, float z) => new(vector.x * x, vector.y * y, vector.z * z);
	}
}
