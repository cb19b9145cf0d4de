using System;
using System.Collections.Generic;
using Rentetor.Tools;
using UnityEngine;

namespace Rentetor.MetalSlug.Characters
{
	/// <summary>
	/// One named animation of a table, in each orientation it is drawn in.
	/// </summary>
	[Serializable]
	public class CharacterAnimation
	{
		[SerializeField] private string _animName;
		[SerializeField] private List<OrientedMsAnimation> _orientedAnims;

		public string AnimName => _animName;

		/// <summary>
		/// The animation drawn in the orientation; with fallback, the first one when none is.
		/// </summary>
		public OrientedMsAnimation GetOrientedAnim(string orientation, bool fallback)
		{
			var anim = _orientedAnims.Find(a => a.Orientation == orientation);
			return anim ?? (fallback ? _orientedAnims.SafeGet(0) : null);
		}
	}
}
