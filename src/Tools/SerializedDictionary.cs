using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rentetor.Tools
{
	[Serializable]
	public class Pair<TKey, TValue>
	{
		public TKey Key;
		public TValue Value;
	}

	/// <summary>
	/// Serialized key and value entries, looked up by key; the first entry with the key wins.
	/// </summary>
	[Serializable]
	public class SerializedDictionary<TKey, TValue, TEntry> where TEntry : Pair<TKey, TValue>
	{
		[SerializeField] private List<TEntry> _entries;

		public bool TryGetValue(TKey key, out TValue value)
		{
			foreach (var entry in _entries)
			{
				if (EqualityComparer<TKey>.Default.Equals(entry.Key, key))
				{
					value = entry.Value;
					return true;
				}
			}
			value = default;
			return false;
		}
	}
}
