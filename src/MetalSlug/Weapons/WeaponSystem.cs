namespace Rentetor.MetalSlug.Weapons
{
	/// <summary>
	/// A family of weapons that share their default fx.
	/// </summary>
	public class WeaponSystem : RentetorScriptableObject {}
}
