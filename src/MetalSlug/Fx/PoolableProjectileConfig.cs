/*
 * Holds one resolved projectile setup for a weapon fired in one direction, filled in by
 * WeaponFxTable from its fx sheets and handed to the caller from StaticPooler. The caller owns the
 * instance and returns it with Free or Dispose. ResetElement sets every field back to its default
 * so a reused instance carries nothing over from its last shot. The two lists are cleared in place
 * instead of being replaced, so their capacity of 10 is kept across reuses.
 */
namespace Rentetor.MetalSlug.Fx
{
    using System.Collections.Generic;
    using Rentetor.Tools;
    using Rentetor.Tools.Audio;
    using UnityEngine;
    using UnityEngine.AddressableAssets;

    public class PoolableProjectileConfig : IPoolable, System.IDisposable
    {
      /// <summary>
      /// The system or weapon base impact fx comes first, followed by the front or back oriented
      /// impacts for the firing direction.
      /// </summary>
      public List<FxHandle> impactFx = new(10);
      public AssetReferenceAtlasedSprite groundImpactCenterRef;
      public AssetReferenceAtlasedSprite groundImpactHRef;
      public AssetReferenceAtlasedSprite groundImpactVRef;
      public AssetReferenceAtlasedSprite groundImpactDRef;
      public Vector3 offsetFromAttacker;
      public Vector3 offsetFromTarget;

      [HideInInspector]
      public List<AssetReferenceAtlasedSprite> spritesRef = new(10);
      public bool flipX;
      public int framesBeforeFire;
      public int framesAfterAttackLoop;
      public int projectilesPerLoop;
      public float speed = 1;
      public AnimationCurve speedCurve;
      public AnimationCurve trajectoryCurve;
      public AnimationCurve rotationCurve;
      public bool normalizeRotation;
      public float camShakeDuration;
      public float camShakeIntensity;
      public AudioEvent fireSfx;
      public AudioEvent projectileSfx;
      public AudioEvent impactSfx;
      public FxHandle trailFx;
      /// <summary>
      /// Spacing between trail fx. -1 if there is no trail fx
      /// </summary>
      public float trailFxStep;

      public void Free()
      {
        StaticPooler.Free<PoolableProjectileConfig>(this);
      }

      public void Prepare() { }

      /// <summary>
      /// Every field is reset here, including both lists and all asset and audio references, so no
      /// sprite or sound from a previous weapon leaks into the next use.
      /// </summary>
      public void ResetElement()
      {
        impactFx.Clear();
        groundImpactCenterRef = null;
        groundImpactHRef = null;
        groundImpactVRef = null;
        groundImpactDRef = null;
        offsetFromAttacker = new Vector3();
        offsetFromTarget = new Vector3();
        spritesRef.Clear();
        flipX = false;
        framesBeforeFire = 0;
        framesAfterAttackLoop = 0;
        projectilesPerLoop = 0;
        // Restored to 1 to match the field initializer, not to 0.
        speed = 1;
        speedCurve = null;
        trajectoryCurve = null;
        rotationCurve = null;
        normalizeRotation = false;
        camShakeDuration = 0;
        camShakeIntensity = 0;
        fireSfx = null;
        projectileSfx = null;
        impactSfx = null;
        trailFx = null;
        trailFxStep = 0;
      }

      /// <summary>
      /// Routes to Free, so a using block returns the instance to the pool.
      /// </summary>
      public void Dispose() => Free();
    }
}
