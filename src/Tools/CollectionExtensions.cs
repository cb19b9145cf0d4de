using System.Collections.Generic;

namespace Rentetor.Tools
{
	public static class CollectionExtensions
	{
		public static bool IsNullOrEmpty<T>(this ICollection<T> collection) => collection == null || collection.Count == 0;

		/// <summary>
		/// The item at index, or the default when the index is out of range.
		/// </summary>
		public static T SafeGet<T>(this IList<T> list, int index) => index >= 0 && index < list.Count ? list[index] : default;

		/// <summary>
		/// Makes the list hold the source's items.
		/// </summary>
		public static void Synchronize<T>(this List<T> list, IEnumerable<T> source)
		{
			list.Clear();
			list.AddRange(source);
		}
	}
}
