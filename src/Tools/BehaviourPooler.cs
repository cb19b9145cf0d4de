using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rentetor.Tools
{
	/// <summary>
	/// Pools clones of a prefab component: Get gives an active instance, Free resets it, deactivates
	/// it and keeps it.
	/// </summary>
	[Serializable]
	public class BehaviourPooler<T> where T : MonoBehaviour, IPoolable
	{
		[SerializeField] private T _prefab;
		[SerializeField] private int _count;

		private Stack<T> _free;

		/// <param name="count">How many instances are made ahead on first use.</param>
		public BehaviourPooler(int count) => _count = count;

		private Stack<T> FreeInstances
		{
			get
			{
				if (_free != null) return _free;
				_free = new Stack<T>();
				for (var i = 0; i < _count; i++) Free(Create());
				return _free;
			}
		}

		public T Get()
		{
			var instance = FreeInstances.Count > 0 ? FreeInstances.Pop() : Create();
			instance.gameObject.SetActive(true);
			return instance;
		}

		public void Free(T instance)
		{
			instance.ResetElement();
			instance.gameObject.SetActive(false);
			FreeInstances.Push(instance);
		}

		private T Create()
		{
			var instance = UnityEngine.Object.Instantiate(_prefab);
			instance.Prepare();
			return instance;
		}
	}
}
