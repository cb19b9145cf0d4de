using System.Collections.Generic;

namespace Rentetor.Tools
{
	/// <summary>
	/// One pool per type: Get reuses a freed instance or makes a new one.
	/// </summary>
	public static class StaticPooler<T> where T : class, IPoolable, new()
	{
		private static readonly Stack<T> _free = new();

		public static T Get()
		{
			if (_free.Count > 0) return _free.Pop();
			var element = new T();
			element.Prepare();
			return element;
		}

		public static void Free(T element)
		{
			element.ResetElement();
			_free.Push(element);
		}
	}

	public static class StaticPooler
	{
		public static void Free<T>(T element) where T : class, IPoolable, new() => StaticPooler<T>.Free(element);
	}
}
