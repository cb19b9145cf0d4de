using System;
using System.Collections.Generic;

namespace Rentetor.Tools
{
	/// <summary>
	/// Pooled lists: Pool gives one out, and disposing what it returns clears the list and takes it
	/// back.
	/// </summary>
	public static class PoolableList<T>
	{
		private static readonly Stack<List<T>> _free = new();

		public static IDisposable Pool(out List<T> list)
		{
			list = _free.Count > 0 ? _free.Pop() : new List<T>();
			return new Lease(list);
		}

		private sealed class Lease : IDisposable
		{
			private List<T> _list;

			public Lease(List<T> list) => _list = list;

			public void Dispose()
			{
				if (_list == null) return;
				_list.Clear();
				_free.Push(_list);
				_list = null;
			}
		}
	}

	public static class PoolableListExtensions
	{
		/// <summary>
		/// A pooled copy of the source, so the source may change while the copy is in use.
		/// </summary>
		public static IDisposable Pool<T>(this IEnumerable<T> source, out List<T> copy)
		{
			var lease = PoolableList<T>.Pool(out copy);
			copy.AddRange(source);
			return lease;
		}
	}
}
