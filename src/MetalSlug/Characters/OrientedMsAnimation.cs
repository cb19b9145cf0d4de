using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rentetor.MetalSlug.Characters
{
	/// <summary>
	/// The frames of one animation in one orientation, shown one a tick.
	/// </summary>
	[Serializable]
	public class OrientedMsAnimation
	{
		[SerializeField] private string _orientation;
		[SerializeField] private List<Sprite> _sprites;

		public OrientedMsAnimation(string orientation)
		{
			_orientation = orientation;
			_sprites = new List<Sprite>();
		}

		public string Orientation => _orientation;

		public List<Sprite> Sprites => _sprites;
	}
}
