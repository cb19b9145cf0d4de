/*
 * Four facing directions, which the weapon fx table's look-ups take.
 */
namespace Rentetor.MetalSlug.Pathfinding
{
	public enum EDirection
	{
		N,
		E,
		S,
		W
	}
}
