/*
 * Tests how WeaponFxTable builds pooled projectile and tiling-beam configs for a weapon and a
 * facing direction. The constructor registers one system sheet with values in every group. Each
 * test may then add a weapon sheet, or set override flags on it or on the table-wide override
 * sheet. The results show the system sheet as the base, a flagged weapon group replacing the whole
 * base group, and the table-wide sheet winning over both. Configs come from a pool, so each test
 * frees or disposes what it takes.
 */
using System.Linq;
using Rentetor.Example;
using Rentetor.MetalSlug.Characters;
using Rentetor.MetalSlug.Fx;
using Rentetor.MetalSlug.Fx.Weapons;
using Rentetor.MetalSlug.Pathfinding;
using Rentetor.MetalSlug.Weapons;
using Rentetor.Values;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Xunit;

namespace Rentetor.Tests
{
	public class WeaponFxTableTests
	{
		private readonly WeaponSystem _system;
		private readonly WeaponSheet _weapon;
		private readonly WeaponSystemFxSheet _systemSheet = ScriptableObject.CreateInstance<WeaponSystemFxSheet>();
		private readonly WeaponFxSheet _weaponSheet = ScriptableObject.CreateInstance<WeaponFxSheet>();
		/// <summary>
		/// Given to the table when it is created as its table-wide override sheet; with no flags
		/// set it changes nothing, as the first theory's plain system values show.
		/// </summary>
		private readonly WeaponFxSheet _overrideSheet = ScriptableObject.CreateInstance<WeaponFxSheet>();
		private readonly WeaponFxTable _table;

		public WeaponFxTableTests()
		{
			_weapon = Setup.CreateWeapon(out _system);
			_table = Setup.CreateWeaponFxTable(_overrideSheet);
			// Only the system sheet is registered here; tests that need weapon-level values
			// register _weaponSheet themselves.
			Setup.AddSystemSheet(_table, _system, _systemSheet);
			var s = _systemSheet;
			s.impactFx = Setup.Fx("boom");
			s.orientedImpactFx.front.Add(Setup.Fx("spark"));
			s.orientedImpactFx.back.Add(Setup.Fx("beam"));
			(s.offset.northOffset, s.offset.westOffset) = (new Vector3(1, 2, 0), new Vector3(3, 1, 0));
			// The north and west offsets set above are the only ones authored: S and E use the
			// west one, N and W the north one, with x negated for S and W.
			s.anims.frontRef.Add(new AssetReferenceAtlasedSprite("front"));
			s.anims.backRef.Add(new AssetReferenceAtlasedSprite("back"));
			(s.framesBeforeFire, s.projectilesPerLoop, s.speed, s.speedCurve) = (2, 4, 3, ScriptableObject.CreateInstance<CurveValue>());
			// Setting the private curve value gives the system sheet a speedCurve that the first
			// theory expects to see carried into the config.
			Inspector.Set(s.speedCurve, "_value", new AnimationCurve());
			(s.camshake.camShakeIntensity, s.trailFx.step) = (0.3f, 0.25f);
			(s.tilingFx.frontFx, s.tilingFx.backFx, s.tilingFx.frontTipFx) = (Setup.Fx("beam"), Setup.Fx("beam"), Setup.Fx("beam_tip"));
			(s.tilingFx.tilingOffset, s.tilingFx.tipOffset) = (new Vector3(1, 0.5f, 0), new Vector3(0.5f, 0.25f, 0));
		}

		/// <summary>
		/// Asserts the lookup succeeded before returning, so a failed lookup fails the test here
		/// rather than in a later assertion.
		/// </summary>
		private PoolableProjectileConfig Config(WeaponSheet weapon, EDirection direction, CharacterSheet attacker = null)
		{
			Assert.True(_table.TryGetProjectileConfig(weapon, direction, out var config, attacker));
			return config;
		}

		/// <summary>
		/// South and east take the front sprite and oriented fx, north and west the back ones. For
		/// example, S turns the west offset (3,1) into (-3,1) and sets flipX. The impact list holds
		/// the general fx first, then the oriented one.
		/// </summary>
		[Theory]
		[InlineData(EDirection.S, "spark", -3, 1, "front", true)]
		[InlineData(EDirection.E, "spark", 3, 1, "front", false)]
		[InlineData(EDirection.N, "beam", 1, 2, "back", false)]
		[InlineData(EDirection.W, "beam", -1, 2, "back", true)]
		public void TryGetProjectileConfig_FromTheSystemSheet_FacesTheDirection(EDirection direction, string orientedImpact, float x, float y, string sprite, bool flip)
		{
			using var config = Config(_weapon, direction);
			Assert.Equal(new[] { "boom", orientedImpact }, config.impactFx.Select(h => h.Id));
			Assert.Equal(new Vector3(x, y, 0), config.offsetFromAttacker);
			Assert.Equal(sprite, config.spritesRef.Single().AssetGUID);
			Assert.Equal(flip, config.flipX);
			Assert.Equal((2, 4, 3f, 0.3f, 0.25f), (config.framesBeforeFire, config.projectilesPerLoop, config.speed, config.camShakeIntensity, config.trailFxStep));
			Assert.NotNull(config.speedCurve);
		}

		[Fact]
		public void TryGetProjectileConfig_WeaponFlagsReplaceWholeGroups_AndTheGlobalOverrideWins()
		{
			Setup.AddWeaponSheet(_table, _weapon, _weaponSheet);
			var w = _weaponSheet;
			(w.overrideImpactFx, w.impactFx) = (true, Setup.Fx("n"));
			w.orientedImpactFx.front.Add(Setup.Fx("ne"));
			(w.overrideSpeed, w.speed) = (true, 6);
			(w.overrideFramesBeforeFire, w.framesBeforeFire, w.projectilesPerLoop) = (true, 5, 9);
			(_overrideSheet.overrideFramesBeforeFire, _overrideSheet.framesBeforeFire) = (true, 7);
			// The weapon flags drop the system's boom and spark entirely. Speed 6 comes with no
			// curve. framesBeforeFire takes 7 from the table-wide sheet while projectilesPerLoop
			// stays at the system's 4, so neither the weapon's 5 nor its 9 survives. Camera shake,
			// not flagged, still comes from the system sheet.
			using var config = Config(_weapon, EDirection.S);
			Assert.Equal(new[] { "n", "ne" }, config.impactFx.Select(h => h.Id));
			Assert.Equal((6f, 7, 4), (config.speed, config.framesBeforeFire, config.projectilesPerLoop));
			Assert.Null(config.speedCurve);
			Assert.Equal(0.3f, config.camShakeIntensity);
		}

		[Fact]
		public void TryGetProjectileConfig_PerAttackerAnimsPickTheAttackersSprites()
		{
			Setup.AddWeaponSheet(_table, _weapon, _weaponSheet);
			var first = ScriptableObject.CreateInstance<CharacterSheet>();
			var second = ScriptableObject.CreateInstance<CharacterSheet>();
			(_weaponSheet.overrideAnims, _weaponSheet.anims.perAttacker, _weaponSheet.anims.invertFlipX) = (true, true, true);
			// Each attacker's entry holds a front sprite whose GUID is that attacker's UniqueId,
			// so the result shows which entry was picked.
			foreach (var attacker in new[] { first, second })
				_weaponSheet.anims.animsPerAttacker.Add(new WeaponFxTable.ProjectileAnimsPerAttacker { sheet = attacker, frontRef = new() { new AssetReferenceAtlasedSprite(attacker.UniqueId) } });
			// invertFlipX turns off the flip that the system sheet gives for south.
			using var config = Config(_weapon, EDirection.S, second);
			Assert.Equal(second.UniqueId, config.spritesRef.Single().AssetGUID);
			Assert.False(config.flipX);
			// No attacker, or one without an entry, gives no sprites.
			using var none = Config(_weapon, EDirection.S);
			Assert.Empty(none.spritesRef);
		}

		[Fact]
		public void TryGetProjectileConfig_GivesAPooledConfigBackReset()
		{
			// Freed without use, so the next request can receive this same instance.
			var config = Config(_weapon, EDirection.S);
			config.Free();
			// This weapon has a weapon sheet with no flags set and no system sheet. It still
			// yields a config, and every field must show its reset default instead of the south
			// values written into the freed instance.
			var onlyWeaponSheet = Setup.CreateWeapon(out _);
			Setup.AddWeaponSheet(_table, onlyWeaponSheet, _weaponSheet);
			var reused = Config(onlyWeaponSheet, EDirection.S);
			Assert.Same(config, reused);
			Assert.Empty(reused.impactFx);
			Assert.Empty(reused.spritesRef);
			Assert.Equal((1f, 0, 0, new Vector3(), false, 0f), (reused.speed, reused.framesBeforeFire, reused.projectilesPerLoop, reused.offsetFromAttacker, reused.flipX, reused.camShakeIntensity));
			Assert.Null(reused.speedCurve);
			reused.Free();
		}

		/// <summary>
		/// South offsets are used as authored; east negates x, north negates both, west negates y,
		/// for both tiling and tip offsets. Only the front has a tip fx, so north and west fall
		/// back to the body fx.
		/// </summary>
		[Theory]
		[InlineData(EDirection.S, "beam_tip", 1, 0.5f, true)]
		[InlineData(EDirection.E, "beam_tip", -1, 0.5f, false)]
		[InlineData(EDirection.N, "beam", -1, -0.5f, false)]
		[InlineData(EDirection.W, "beam", 1, -0.5f, true)]
		public void TryGetTilingFxConfig_MirrorsTheSouthOffsetsAndFallsBackToTheBodyFx(EDirection direction, string tip, float x, float y, bool flip)
		{
			Assert.True(_table.TryGetTilingFxConfig(_weapon, direction, out var config));
			Assert.Equal(("beam", tip, flip), (config.fx.Id, config.tipFx.Id, config.flipX));
			Assert.Equal(new Vector3(x, y, 0), config.GetOffset(1));
			Assert.Equal(new Vector3(x / 2, y / 2, 0), config.tipOffset);
			using var projectile = Config(_weapon, direction);
			// Step 0 of the beam matches the projectile's own offset for the same direction.
			Assert.Equal(projectile.offsetFromAttacker, config.GetOffset(0));
			config.Free();
		}

		[Fact]
		public void TryGetTilingFxConfig_WeaponOverridesTheBeam_AndFailsWithoutAValidFx()
		{
			Setup.AddWeaponSheet(_table, _weapon, _weaponSheet);
			(_weaponSheet.overrideTilingFx, _weaponSheet.tilingFx.frontFx) = (true, Setup.Fx("spark"));
			// The weapon's tiling group replaces the system's whole group, so the tip falls back
			// to the weapon's body fx and beam_tip is not used.
			Assert.True(_table.TryGetTilingFxConfig(_weapon, EDirection.S, out var config));
			Assert.Equal(("spark", "spark"), (config.fx.Id, config.tipFx.Id));
			config.Free();
			// The weapon group sets no back fx, so north fails instead of falling back to the
			// system's beam.
			Assert.False(_table.TryGetTilingFxConfig(_weapon, EDirection.N, out _));
			var unknown = Setup.CreateWeapon(out _);
			Assert.False(_table.TryGetTilingFxConfig(unknown, EDirection.S, out _));
		}

		[Fact]
		public void SheetLookUps_FindTheSheetsByUniqueId()
		{
			Setup.AddWeaponSheet(_table, _weapon, _weaponSheet);
			// The new weapon and its system are never registered, so every lookup on them misses.
			var unknown = Setup.CreateWeapon(out var unknownSystem);
			Assert.True(_table.TryGetSystemEntry(_system, out var systemSheet));
			Assert.Same(_systemSheet, systemSheet);
			Assert.False(_table.TryGetSystemEntry(unknownSystem, out _));
			Assert.True(_table.TryGetSheetEntry(_weapon, out var sheet));
			Assert.Same(_weaponSheet, sheet);
			Assert.False(_table.TryGetSheetEntry(unknown, out _));
			// A null weapon gives false rather than throwing.
			Assert.False(_table.TryGetSheetEntry(null, out _));
			Assert.False(_table.TryGetProjectileConfig(unknown, EDirection.S, out _));
		}
	}
}
