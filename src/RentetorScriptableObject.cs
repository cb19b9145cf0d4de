using System;
using UnityEngine;

namespace Rentetor
{
	/// <summary>
	/// Base of the game's assets; tables key their entries by UniqueId, made once when none is set.
	/// </summary>
	public abstract class RentetorScriptableObject : ScriptableObject
	{
		[SerializeField] private string _uniqueId;

		public string UniqueId
		{
			get
			{
				if (string.IsNullOrEmpty(_uniqueId)) _uniqueId = Guid.NewGuid().ToString("N");
				return _uniqueId;
			}
		}
	}
}
