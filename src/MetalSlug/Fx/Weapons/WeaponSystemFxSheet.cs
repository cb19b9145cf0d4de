/*
 * Base effect values shared by the weapons of one WeaponSystem, looked up by the system's unique
 * id. WeaponFxTable copies these first, then applies flagged weapon overrides.
 */
namespace Rentetor.MetalSlug.Fx.Weapons
{
  public class WeaponSystemFxSheet : RentetorScriptableObject
  {
    public FxHandle impactFx;
    public WeaponFxTable.ProjectileImpactFx orientedImpactFx;
    public WeaponFxTable.GroundImpact groundImpact;
    public WeaponFxTable.ProjectileOffset offset;
    public WeaponFxTable.ProjectileOffset targetOffset;
    public WeaponFxTable.ProjectileAnims anims;
    public WeaponFxTable.WeaponProjectilTrailFx trailFx;
    public int framesBeforeFire;
    public int framesAfterAttackLoop;
    public int projectilesPerLoop;
    public float speed = 1;
    public Values.CurveValue speedCurve;
    public Values.CurveValue trajectoryCurve;
    public Values.CurveValue rotationCurve;
    public bool normalizeRotation;
    public WeaponFxTable.CamshakeConfig camshake;
    /// <summary>
    /// When unset, the system adds nothing to tiling configs, including the attacker offset and
    /// framesBeforeFire.
    /// </summary>
    public WeaponFxTable.TilingFxConfig tilingFx;
    public WeaponFxTable.SfxConfig fireSfx;

    /// <summary>
    /// Spacing between trail fx. -1 if there is no trail fx
    /// </summary>
    public float TrailFxStep => trailFx != null ? trailFx.step : -1;
  }
}
