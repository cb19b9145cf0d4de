using UnityEngine;

namespace Rentetor.Tools.References
{
	/// <summary>
	/// An asset holding one object, so several assets can point at the same shared one.
	/// </summary>
	public abstract class Reference<T> : ScriptableObject
	{
		[SerializeField] private T _object;

		public T Object => _object;
	}
}
