using System.Collections;

namespace Rentetor.Tools
{
	/// <summary>
	/// Game ticks; a tick is a frame.
	/// </summary>
	public static class Tick
	{
		public static IEnumerator WaitForFrames(int count)
		{
			for (var i = 0; i < count; i++) yield return null;
		}
	}
}
