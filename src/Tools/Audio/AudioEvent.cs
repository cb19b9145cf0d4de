using UnityEngine;

namespace Rentetor.Tools.Audio
{
	/// <summary>
	/// A sound to play; the effects code only carries it.
	/// </summary>
	public class AudioEvent : ScriptableObject {}
}
