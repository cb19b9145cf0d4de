using UnityEngine;

namespace Rentetor.MetalSlug.Pathfinding
{
	/// <summary>
	/// One cell of the grid.
	/// </summary>
	public class Node
	{
		public int x;
		public int y;

		/// <summary>
		/// The cell's world position, raised by its elevation.
		/// </summary>
		public Vector3 ElevatedPosition { get; set; }
	}
}
