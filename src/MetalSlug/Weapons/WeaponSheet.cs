/*
 * A weapon asset, keyed by its UniqueId, that names its WeaponSystem.
 */
using UnityEngine;

namespace Rentetor.MetalSlug.Weapons
{
	public class WeaponSheet : RentetorScriptableObject
	{
		[SerializeField] private WeaponSystem _system;

		public WeaponSystem System => _system;
	}
}
