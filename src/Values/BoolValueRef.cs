using System;
using UnityEngine;

namespace Rentetor.Values
{
	/// <summary>
	/// Refers to a shared bool setting; reads as false when it refers to none.
	/// </summary>
	[Serializable]
	public class BoolValueRef
	{
		[SerializeField] private BoolValue _value;

		public static implicit operator bool(BoolValueRef reference) => reference != null && reference._value.IsNotNull() && reference._value.Value;
	}
}
