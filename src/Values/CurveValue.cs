using UnityEngine;

namespace Rentetor.Values
{
	/// <summary>
	/// A curve asset shared by the sheets that point at it.
	/// </summary>
	public class CurveValue : ScriptableObject
	{
		[SerializeField] private AnimationCurve _value;

		public AnimationCurve GetValue => _value;
	}
}
