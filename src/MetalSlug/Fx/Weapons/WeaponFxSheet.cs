/*
 * Per-weapon effect overrides: WeaponFxTable copies a value group from this sheet only when its
 * override flag is set, and otherwise keeps what the weapon's system sheet supplied.
 */
namespace Rentetor.MetalSlug.Fx.Weapons
{
  using System.Diagnostics.CodeAnalysis;
  using UnityEngine;

  [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "override values prefix public field off by design")]
  public class WeaponFxSheet : RentetorScriptableObject
  {
    /// <summary>
    /// overrideImpactFx replaces the whole impact list, overrideSpeed covers speed and speedCurve,
    /// overrideTrajectory covers both curves and normalizeRotation, and overrideAnims covers
    /// sprites and flipX.
    /// </summary>
    public bool overrideImpactFx;
    public bool overrideGroundImpact;
    /// <summary>
    /// overrideOffset and overrideFramesBeforeFire are read for tiling configs as well as
    /// projectiles.
    /// </summary>
    public bool overrideOffset;
    public bool overrideTargetOffset;
    public bool overrideAnims;
    public bool overrideFramesBeforeFire;
    public bool overrideFramesAfterAttackLoop;
    public bool overrideProjectilesPerLoop;
    public bool overrideSpeed;
    public bool overrideTrajectory;
    public bool overrideCamshake;
    public bool overrideAudio;
    public bool overrideTrailFx;
    /// <summary>
    /// Replaces the tiling offsets, flip, body fx and tip fx together.
    /// </summary>
    public bool overrideTilingFx;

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
    public Values.CurveValue trajectoryCurve; //local pos offset
    public Values.CurveValue rotationCurve;
    public bool normalizeRotation;
    public WeaponFxTable.CamshakeConfig camshake;
    public WeaponFxTable.TilingFxConfig tilingFx;
    public WeaponFxTable.SfxConfig fireSfx;
    /// <summary>
    /// Spacing between trail fx. -1 if there is no trail fx
    /// </summary>
    public float TrailFxStep => trailFx != null ? trailFx.step : -1;
  }
}
