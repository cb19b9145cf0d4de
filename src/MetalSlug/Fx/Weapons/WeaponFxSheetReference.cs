/*
 * Asset type holding a reference to a WeaponFxSheet, used for WeaponFxTable's table-wide override
 * sheet.
 */
namespace Rentetor.MetalSlug.Fx.Weapons
{
  using Rentetor.Tools.References;
  using UnityEngine;

  [CreateAssetMenu(fileName = "WeaponFxSheetReference", menuName = "MetalSlug/Fx/WeaponFxSheetReference")]
  public class WeaponFxSheetReference : Reference<WeaponFxSheet> { }
}
