using System;
using Rentetor.Tools.ResourceHandling;

namespace Rentetor.MetalSlug.Weapons
{
	/// <summary>
	/// Names a WeaponSheet by its UniqueId.
	/// </summary>
	[Serializable]
	public class WeaponHandle : IdHandle {}

	/// <summary>
	/// Names a WeaponSystem by its UniqueId.
	/// </summary>
	[Serializable]
	public class WeaponSystemHandle : IdHandle {}
}
