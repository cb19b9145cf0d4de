/*
 * Turns a weapon and a facing direction into pooled projectile or tiling effect configs. A weapon
 * is looked up twice: by its own unique id in _weaponSheetFxs and by its WeaponSystem's id in
 * _weaponSystemFxs. The system sheet gives the base values, then the weapon's sheet and, for
 * projectiles only, the table-wide _overrideweaponEntry replace just the groups whose override
 * flags are set. Direction chooses front or back assets and mirrors offsets and flipping. Configs
 * come from StaticPooler and belong to the caller on a true result, who must free them.
 */
namespace Rentetor.MetalSlug.Fx
{
  using System;
  using System.Collections.Generic;
  using Rentetor.MetalSlug.Characters;
  using Rentetor.MetalSlug.Fx.Weapons;
  using Rentetor.MetalSlug.Pathfinding;
  using Rentetor.MetalSlug.Weapons;
  using Rentetor.Tools;
  using Rentetor.Tools.Audio;
  using Rentetor.Tools.ResourceHandling;
  using UnityEngine;
  using UnityEngine.AddressableAssets;

  [CreateAssetMenu(fileName = "WeaponFxTable", menuName = "MetalSlug/Fx/WeaponFxTable")]
  public class WeaponFxTable : RentetorScriptableObject
  {
    [SerializeField] private string _sheetsFolder;
    /// <summary>
    /// Applied last to every projectile config, after the weapon's own sheet, so any group it flags
    /// wins for all weapons; it is not used for tiling configs.
    /// </summary>
    [SerializeField] private WeaponFxSheetReference _overrideweaponEntry;
    [SerializeField] private WeaponSystemFxDictionary _weaponSystemFxs;
    [SerializeField] private WeaponFxDictionary _weaponSheetFxs;


    /// <summary>
    /// Returns false only for a null weapon or when neither a weapon nor a system sheet exists.
    /// With only a weapon sheet, the pooled config keeps its existing values except for the groups
    /// that sheet flags.
    /// </summary>
    public bool TryGetProjectileConfig(WeaponSheet weapon, EDirection direction, out PoolableProjectileConfig config, CharacterSheet attacker = null)
    {
      if (weapon.IsNull())
      {
        config = null;
        return false;
      }
      TryGetValue(weapon, out WeaponFxSheet fxSheet);
      TryGetValue(weapon, out WeaponSystemFxSheet systemSheet);
      if (systemSheet == null && fxSheet == null)
      {
        config = null;
        return false;
      }
      GetPoolableProjectileConfig(systemSheet, fxSheet, direction, out config, attacker);
      return true;
    }

    /// <summary>
    /// A null weapon is handled by the lookups, which then find nothing. When the resolved body fx
    /// is missing or invalid, the config is freed here before returning false, so the caller owns
    /// it only on a true result.
    /// </summary>
    public bool TryGetTilingFxConfig(WeaponSheet weapon, EDirection direction, out PoolableTilingFxConfig config)
    {
      TryGetValue(weapon, out WeaponFxSheet fxSheet);
      TryGetValue(weapon, out WeaponSystemFxSheet systemSheet);
      if (systemSheet == null && fxSheet == null)
      {
        config = null;
        return false;
      }
      GetPoolableTilingFxConfig(systemSheet, fxSheet, direction, out config);
      if (config.fx == null || !config.fx.IsValid)
      {
        config.Free();
        return false;
      }
      return true;
    }

    public bool TryGetSystemEntry(WeaponSystem system, out WeaponSystemFxSheet entry) => TryGetValue(system, out entry);

    public bool TryGetSheetEntry(WeaponSheet weapon, out WeaponFxSheet entry)
    {
      if (weapon == null)
      {
        entry = null;
        return false;
      }
      return TryGetValue(weapon, out entry);
    }

    /// <summary>
    /// The dictionary is keyed by a WeaponHandle built from the sheet's UniqueId, so lookups match
    /// by id, not by object reference.
    /// </summary>
    private bool TryGetValue(WeaponSheet weapon, out WeaponFxSheet fxSheet)
    {
      if (weapon == null)
      {
        fxSheet = null;
        return false;
      }
      WeaponHandle handle = new();
      handle.SetId(weapon.UniqueId);
      return _weaponSheetFxs.TryGetValue(handle, out fxSheet);
    }

    /// <summary>
    /// A null weapon passes a null system on, which the overload below reports as not found.
    /// </summary>
    private bool TryGetValue(WeaponSheet weapon, out WeaponSystemFxSheet fxSheet) => TryGetValue(weapon?.System, out fxSheet);
    private bool TryGetValue(WeaponSystem system, out WeaponSystemFxSheet fxSheet)
    {
      if (system != null)
      {
        WeaponSystemHandle handle = new();
        handle.SetId(system.UniqueId);
        return _weaponSystemFxs.TryGetValue(handle, out fxSheet);
      }
      fxSheet = null;
      return false;
    }

    [Serializable]
    public class ProjectileOffset
    {
      public Vector3 northOffset;
      public Vector3 westOffset;
    }

    [Serializable]
    public class ProjectileAnims
    {
      /// <summary>
      /// When set, sprites come from the animsPerAttacker entry matching the attacker, and frontRef
      /// and backRef here are ignored.
      /// </summary>
      public bool perAttacker;
      public List<ProjectileAnimsPerAttacker> animsPerAttacker; //if perAttacker
      public List<AssetReferenceAtlasedSprite> frontRef;
      public List<AssetReferenceAtlasedSprite> backRef;
      public bool invertFlipX;

      /// <summary>
      /// Returns the first entry whose sheet equals the attacker, or null if none does; a null
      /// attacker matches an entry with no sheet set.
      /// </summary>
      internal ProjectileAnimsPerAttacker SafeGetSprites(CharacterSheet attacker)
      {
        foreach (ProjectileAnimsPerAttacker entry in animsPerAttacker)
          if (entry.sheet == attacker)
            return entry;
        return null;
      }
    }
    [Serializable]
    public class ProjectileAnimsPerAttacker
    {
      public CharacterSheet sheet;
      public List<AssetReferenceAtlasedSprite> frontRef;
      public List<AssetReferenceAtlasedSprite> backRef;
      public bool invertFlipX;
    }
    [Serializable]
    public class ProjectileImpactFx
    {
      public List<FxHandle> front;
      public List<FxHandle> back;
    }
    [Serializable]
    public class CamshakeConfig
    {
      /// <summary>
      /// The inspector limits intensity to 0 to 1 and duration to 0 to 2.
      /// </summary>
      [SerializeField, Range(0, 1)] public float camShakeIntensity;
      [SerializeField, Range(0, 2)] public float camShakeDuration;
    }
    [Serializable]
    public class TilingFxConfig
    {
      public FxHandle frontFx;
      public FxHandle backFx;
      public FxHandle frontTipFx;
      public FxHandle backTipFx;
      public bool invertFlipX;
      public Vector3 tilingOffset;
      public Vector3 tipOffset;
    }
    [Serializable]
    public class SfxConfig
    {
      [Header("Audio")]
      public AudioEvent fireSFX;
      public AudioEvent projectileSfx;
      public AudioEvent impactSfx;
    }
    [Serializable]
    public class GroundImpact
    {
      public AssetReferenceAtlasedSprite groundImpactCenterRef;
      public AssetReferenceAtlasedSprite groundImpactHRef;
      public AssetReferenceAtlasedSprite groundImpactVRef;
      public AssetReferenceAtlasedSprite groundImpactDRef;
    }
    [Serializable]
    public class WeaponProjectilTrailFx
    {
      public FxHandle trailFx;
      /// <summary>
      /// Read through the sheets' TrailFxStep, which reports -1 when no trail block is assigned.
      /// </summary>
      public float step;
    }

    /// <summary>
    /// Non-generic subclasses give Unity's serializer concrete types for the two dictionaries and
    /// their entry pairs.
    /// </summary>
    [Serializable] private class WeaponSystemFxEntry : Pair<WeaponSystemHandle, WeaponSystemFxSheet> { }
    [Serializable] private class WeaponSystemFxDictionary : SerializedDictionary<WeaponSystemHandle, WeaponSystemFxSheet, WeaponSystemFxEntry> { }
    [Serializable] private class WeaponFxEntry : Pair<WeaponHandle, WeaponFxSheet> { }
    [Serializable] private class WeaponFxDictionary : SerializedDictionary<WeaponHandle, WeaponFxSheet, WeaponFxEntry> { }

    /// <summary>
    /// Builds in a fixed order: system base values first, then the weapon sheet's overrides, then
    /// the table-wide override sheet, so later steps win group by group.
    /// </summary>
    private void GetPoolableProjectileConfig(
      WeaponSystemFxSheet systemEntry,
      WeaponFxSheet weaponEntry,
      EDirection direction,
      out PoolableProjectileConfig config,
      CharacterSheet attacker)
    {
      config = StaticPooler<PoolableProjectileConfig>.Get();
      if (systemEntry != null)
      {
        // The single base impact is added before the oriented ones, so it stays first in the list.
        config.impactFx.Add(systemEntry.impactFx);
        FillGroundImpact(config, systemEntry.groundImpact);
        FillImpactFxs(config.impactFx, systemEntry.orientedImpactFx, direction);
        config.offsetFromAttacker = GetOffset(systemEntry.offset, direction);
        config.offsetFromTarget = GetOffset(systemEntry.targetOffset, direction);
        FillSprites(config.spritesRef, systemEntry.anims, direction, attacker);
        config.flipX = GetFlipX(systemEntry.anims, direction);
        config.framesBeforeFire = systemEntry.framesBeforeFire;
        config.framesAfterAttackLoop = systemEntry.framesAfterAttackLoop;
        config.projectilesPerLoop = systemEntry.projectilesPerLoop;
        config.speed = systemEntry.speed;
        // A missing curve value leaves the curve null instead of throwing.
        config.speedCurve = systemEntry.speedCurve?.GetValue;
        config.trajectoryCurve = systemEntry.trajectoryCurve?.GetValue;
        config.rotationCurve = systemEntry.rotationCurve?.GetValue;
        config.normalizeRotation = systemEntry.normalizeRotation;
        config.camShakeDuration = systemEntry.camshake.camShakeDuration;
        config.camShakeIntensity = systemEntry.camshake.camShakeIntensity;
        config.fireSfx = systemEntry.fireSfx?.fireSFX;
        config.projectileSfx = systemEntry.fireSfx?.projectileSfx;
        config.impactSfx = systemEntry.fireSfx?.impactSfx;
        config.trailFx = systemEntry.trailFx?.trailFx;
        // Becomes -1 when the system sheet has no trail block.
        config.trailFxStep = systemEntry.TrailFxStep;
      }
      TryOverrideProjectileConfig(config, weaponEntry, direction, attacker);
      TryOverrideProjectileConfig(config, _overrideweaponEntry.Object, direction, attacker);
    }
    /// <summary>
    /// Each set flag replaces its whole group, even with empty values: overrideSpeed sets speed and
    /// speedCurve together, so a weapon without a speed curve clears the system's curve.
    /// </summary>
    private void TryOverrideProjectileConfig(
      PoolableProjectileConfig config,
      WeaponFxSheet weaponEntry,
      EDirection direction,
      CharacterSheet attacker)
    {
      if (weaponEntry == null)
        return;
      if (weaponEntry.overrideImpactFx)
      {
        // Cleared first so the weapon's impacts replace the system's instead of being appended to
        // them.
        config.impactFx.Clear();
        config.impactFx.Add(weaponEntry.impactFx);
        FillImpactFxs(config.impactFx, weaponEntry.orientedImpactFx, direction);
      }
      if (weaponEntry.overrideGroundImpact)
        FillGroundImpact(config, weaponEntry.groundImpact);
      if (weaponEntry.overrideOffset)
        config.offsetFromAttacker = GetOffset(weaponEntry.offset, direction);
      if (weaponEntry.overrideTargetOffset)
        config.offsetFromTarget = GetOffset(weaponEntry.targetOffset, direction);
      if (weaponEntry.overrideAnims)
      {
        FillSprites(config.spritesRef, weaponEntry.anims, direction, attacker);
        config.flipX = GetFlipX(weaponEntry.anims, direction);
      }
      if (weaponEntry.overrideFramesBeforeFire)
        config.framesBeforeFire = weaponEntry.framesBeforeFire;
      if (weaponEntry.overrideFramesAfterAttackLoop)
        config.framesAfterAttackLoop = weaponEntry.framesAfterAttackLoop;
      if (weaponEntry.overrideProjectilesPerLoop)
        config.projectilesPerLoop = weaponEntry.projectilesPerLoop;
      if (weaponEntry.overrideSpeed)
      {
        config.speed = weaponEntry.speed;
        config.speedCurve = weaponEntry.speedCurve?.GetValue;
      }
      if (weaponEntry.overrideTrajectory)
      {
        config.trajectoryCurve = weaponEntry.trajectoryCurve?.GetValue;
        config.rotationCurve = weaponEntry.rotationCurve?.GetValue;
        config.normalizeRotation = weaponEntry.normalizeRotation;
      }
      if (weaponEntry.overrideCamshake)
      {
        config.camShakeDuration = weaponEntry.camshake.camShakeDuration;
        config.camShakeIntensity = weaponEntry.camshake.camShakeIntensity;
      }
      if (weaponEntry.overrideAudio)
      {
        config.fireSfx = weaponEntry.fireSfx?.fireSFX;
        config.projectileSfx = weaponEntry.fireSfx?.projectileSfx;
        config.impactSfx = weaponEntry.fireSfx?.impactSfx;
      }
      if (weaponEntry.overrideTrailFx)
      {
        config.trailFx = weaponEntry.trailFx?.trailFx;
        config.trailFxStep = weaponEntry.TrailFxStep;
      }
    }

    /// <summary>
    /// The system sheet only contributes when it has a tiling block, and then also supplies
    /// offsetFromAttacker and framesBeforeFire. The weapon sheet can then replace the tiling group,
    /// the attacker offset and the fire delay independently.
    /// </summary>
    private void GetPoolableTilingFxConfig(
      WeaponSystemFxSheet systemEntry,
      WeaponFxSheet weaponEntry,
      EDirection direction,
      out PoolableTilingFxConfig config)
    {
      config = StaticPooler<PoolableTilingFxConfig>.Get();
      if (systemEntry?.tilingFx != null)
      {
        config.offsetFromAttacker = GetOffset(systemEntry.offset, direction);
        config.tilingOffset = GetOffset(systemEntry.tilingFx, direction, false);
        config.tipOffset = GetOffset(systemEntry.tilingFx, direction, true);
        config.flipX = GetFlipX(systemEntry.tilingFx, direction);
        config.framesBeforeFire = systemEntry.framesBeforeFire;
        config.fx = GetFx(systemEntry.tilingFx, direction);
        config.tipFx = GetTipFx(systemEntry.tilingFx, direction);
      }
      if (weaponEntry == null)
        return;
      if (weaponEntry.overrideTilingFx)
      {
        config.tilingOffset = GetOffset(weaponEntry.tilingFx, direction, false);
        config.tipOffset = GetOffset(weaponEntry.tilingFx, direction, true);
        config.flipX = GetFlipX(weaponEntry.tilingFx, direction);
        config.fx = GetFx(weaponEntry.tilingFx, direction);
        config.tipFx = GetTipFx(weaponEntry.tilingFx, direction);
      }
      if (weaponEntry.overrideOffset)
        config.offsetFromAttacker = GetOffset(weaponEntry.offset, direction);
      if (weaponEntry.overrideFramesBeforeFire)
        config.framesBeforeFire = weaponEntry.framesBeforeFire;
    }

    /// <summary>
    /// Worked example with westOffset (2, 1, 0) and northOffset (0, 3, 0): E gives (2, 1, 0), S
    /// gives (-2, 1, 0), N gives (0, 3, 0) and W gives (0, 3, 0). Any other direction value yields
    /// zero.
    /// </summary>
    private Vector3 GetOffset(ProjectileOffset offset, EDirection direction)
    {
      switch (direction)
      {
        case EDirection.N: return offset.northOffset;
        case EDirection.E: return offset.westOffset;
        case EDirection.S: return new Vector3(-offset.westOffset.x, offset.westOffset.y, offset.westOffset.z);
        case EDirection.W: return new Vector3(-offset.northOffset.x, offset.northOffset.y, offset.northOffset.z);
        default: return new Vector3();
      }
    }
    /// <summary>
    /// The offset is authored for S; E negates x, N negates x and y, W negates y. With tilingOffset
    /// (1, 2, 0): S is (1, 2, 0), E (-1, 2, 0), N (-1, -2, 0), W (1, -2, 0).
    /// </summary>
    private Vector3 GetOffset(TilingFxConfig tiling, EDirection direction, bool tip)
    {
      Vector3 offset = tip ? tiling.tipOffset : tiling.tilingOffset;
      switch (direction)
      {
        case EDirection.S: return offset;
        case EDirection.E: return offset.Multiply(-1, 1, 1);
        case EDirection.N: return offset.Multiply(-1, -1, 1);
        case EDirection.W: return offset.Multiply(1, -1, 1);
        default: return new Vector3();
      }
    }
    /// <summary>
    /// Appends the front list for S and E and the back list otherwise; a null or empty list adds
    /// nothing.
    /// </summary>
    private void FillImpactFxs(List<FxHandle> fxs, ProjectileImpactFx config, EDirection direction)
    {
      List<FxHandle> orientedFxs = IsFront(direction) ? config.front : config.back;
      if (!orientedFxs.IsNullOrEmpty())
        fxs.AddRange(orientedFxs);
    }
    /// <summary>
    /// All four references are copied, including nulls, so an override with empty slots clears the
    /// earlier ground impacts.
    /// </summary>
    private void FillGroundImpact(PoolableProjectileConfig config, GroundImpact groundImpact)
    {
      config.groundImpactCenterRef = groundImpact.groundImpactCenterRef;
      config.groundImpactHRef = groundImpact.groundImpactHRef;
      config.groundImpactVRef = groundImpact.groundImpactVRef;
      config.groundImpactDRef = groundImpact.groundImpactDRef;
    }
    /// <summary>
    /// A null anims block returns before clearing, so the sprites already set are kept; otherwise
    /// the list is emptied and refilled.
    /// </summary>
    private void FillSprites(List<AssetReferenceAtlasedSprite> sprites, ProjectileAnims anims, EDirection direction, CharacterSheet attacker)
    {
      if (anims == null)
        return;
      sprites.Clear();
      if (IsFront(direction))
      {
        if (anims.perAttacker)
        {
          // No matching per-attacker entry leaves the list empty.
          var attackerAnims = anims.SafeGetSprites(attacker);
          if (attackerAnims != null)
            sprites.AddRange(attackerAnims.frontRef);
        }
        else
          sprites.AddRange(anims.frontRef);
      }
      else
      {
        if (anims.perAttacker)
        {
          var attackerAnims = anims.SafeGetSprites(attacker);
          if (attackerAnims != null)
            sprites.AddRange(attackerAnims.backRef);
        }
        else
          sprites.AddRange(anims.backRef);
      }
    }
    private FxHandle GetFx(TilingFxConfig tilingFx, EDirection direction)
    {
      if (tilingFx == null)
        return default;
      if (IsFront(direction))
        return tilingFx.frontFx;
      return tilingFx.backFx;
    }
    /// <summary>
    /// When the tip handle for the chosen side is not valid, the body fx is used as the tip too.
    /// </summary>
    private FxHandle GetTipFx(TilingFxConfig tilingFx, EDirection direction)
    {
      if (tilingFx == null)
        return default;
      if (IsFront(direction))
      {
        if (!tilingFx.frontTipFx.IsValid)
          return tilingFx.frontFx;
        return tilingFx.frontTipFx;
      }
      if (!tilingFx.backTipFx.IsValid)
        return tilingFx.backFx;
      return tilingFx.backTipFx;
    }

    /// <summary>
    /// The direction's base flip is inverted by invertFlipX; a null anims block gives false.
    /// </summary>
    private bool GetFlipX(ProjectileAnims anims, EDirection direction)
    {
      if (anims == null)
        return default;
      bool flipX = GetFlip(direction);
      if (anims.invertFlipX)
        flipX = !flipX;
      return flipX;
    }
    private bool GetFlipX(TilingFxConfig tilingFx, EDirection direction)
    {
      if (tilingFx == null)
        return default;
      bool flipX = GetFlip(direction);
      if (tilingFx.invertFlipX)
        flipX = !flipX;
      return flipX;
    }

    /// <summary>
    /// S and E count as front; N, W and any other value use the back assets.
    /// </summary>
    public static bool IsFront(EDirection direction) => direction is EDirection.S or EDirection.E;
    /// <summary>
    /// True for every direction except N and E, so S and W flip unless a sheet inverts it.
    /// </summary>
    public static bool GetFlip(EDirection direction) => direction is not (EDirection.N or EDirection.E);
  }
}
