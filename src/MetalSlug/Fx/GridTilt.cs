/*
 * Shakes a Grid by offsetting its cellSize toward a series of random directions, then restores the
 * original size.
 */
using System.Collections;
using Rentetor.Tools;
using UnityEngine;

namespace Rentetor.MetalSlug.Fx
{
	public static class GridTilt
	{
		public static IEnumerator Tilt(Grid grid, float intensity, float duration)
		{
			var timer = 0f;
			var initialCellSize = grid.cellSize;
			while (timer < duration)
			{
				var step = Random.Range(0.02f, 0.1f);
				yield return Tilt(grid, initialCellSize, intensity, step);
				// Adds the planned step length rather than real elapsed time, so the shake can run
				// slightly past duration.
				timer += step;
			}
			grid.cellSize = initialCellSize;
		}
		
		private static IEnumerator Tilt(Grid grid, Vector3 initialCellSize, float intensity, float duration)
		{
			Vector2 direction = RandomHelper.NoisePosition(Vector3.zero, intensity);
			var timer = 0f;
			while (timer < duration)
			{
				yield return null;
				timer += Time.deltaTime;
				// interpolation from first step, to last step, same direction.
				Vector3 step = Vector3.Lerp(Vector3.zero, direction, timer / duration);
				grid.cellSize  = step + initialCellSize;
			}
		}
	}
}
