using UnityEngine;

namespace Rentetor.Values
{
	/// <summary>
	/// A bool setting asset, such as a game option, shared by the refs that point at it.
	/// </summary>
	public class BoolValue : ScriptableObject
	{
		public bool Value;
	}
}
