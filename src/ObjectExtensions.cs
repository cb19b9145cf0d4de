namespace Rentetor
{
	/// <summary>
	/// Null checks that honour the engine's null: a destroyed object counts as null.
	/// </summary>
	public static class ObjectExtensions
	{
		public static bool IsNull(this UnityEngine.Object obj) => obj == null;

		public static bool IsNotNull(this UnityEngine.Object obj) => obj != null;
	}
}
