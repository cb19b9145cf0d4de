// The start: plays the engine's and the editor's part on the stand-in (builds the objects a scene
// would hold, wires their serialized fields, registers the "fx" table by address, advances frames)
// and runs each job through the game's own classes, printing what comes back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Rentetor.Helpers.Coroutines;
using Rentetor.MetalSlug.Characters;
using Rentetor.MetalSlug.Fx;
using Rentetor.MetalSlug.Fx.Weapons;
using Rentetor.MetalSlug.Pathfinding;
using Rentetor.MetalSlug.Weapons;
using Rentetor.Tools.Timelines;
using Rentetor.Values;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Playables;
using Object = UnityEngine.Object;

namespace Rentetor.Example
{
	/// <summary>
	/// What the editor would have built: the scene's objects and the assets, wired.
	/// </summary>
	public static class Setup
	{
		/// <summary>
		/// Registers the "fx" table under its address: each anim has blank frames named name_0...
		/// </summary>
		public static CharacterAnimationsTable RegisterFxTable()
		{
			// The table is built empty, and the loop below gives it one named anim per tuple.
			var table = ScriptableObject.CreateInstance<CharacterAnimationsTable>();
			// Each tuple is an anim name and its frame count. For example, ("boom", 4) yields
			// sprites boom_0 to boom_3. The names n, ne, nw, sw and w feed the area impact of job
			// 9, and beam_tip feeds the beam tip of job 10.
			var anims = new (string name, int frames)[] { ("boom", 4), ("spark", 3), ("beam", 2), ("beam_tip", 2), ("n", 2), ("ne", 2), ("nw", 2), ("sw", 2), ("w", 2) };
			foreach (var (name, frames) in anims)
			{
				// Each anim gets a single oriented anim. Its orientation is the one
				// AnimHandle.GetOrientedAnim asks for, and with fallback that anim would be picked
				// as the first one anyway.
				var oriented = new OrientedMsAnimation(string.Empty);
				oriented.Sprites.AddRange(Sprites(name, frames));
				Inspector.Add(table, "_anims", ("_animName", name), ("_orientedAnims", new List<OrientedMsAnimation> { oriented }));
			}
			// From here on, Addressables.LoadAssetAsync("fx") yields this table. A key never
			// registered loads a null result.
			Addressables.Register("fx", table);
			return table;
		}

		/// <summary>
		/// The sprites are blank and named name_i for i from 0 to count - 1. Sprites("custom", 3)
		/// gives custom_0, custom_1 and custom_2, and a count of 0 gives an empty list.
		/// </summary>
		public static List<Sprite> Sprites(string name, int count) => Enumerable.Range(0, count).Select(i => new Sprite { name = $"{name}_{i}" }).ToList();

		/// <summary>
		/// The handle's id is the anim name as given. Ids such as "none" name no anim registered by
		/// RegisterFxTable.
		/// </summary>
		public static FxHandle Fx(string animName)
		{
			var handle = new FxHandle();
			handle.SetId(animName);
			return handle;
		}

		/// <summary>
		/// The scene's FxPlayer, its pooler's prefab an inactive object with a renderer, an anim
		/// player and an FxInstance.
		/// </summary>
		public static FxPlayer CreateFxPlayer(Material defaultMaterial = null)
		{
			// The prefab stays inactive. BehaviourPooler.Get activates each clone only when it
			// hands the clone out.
			var prefab = Inactive("FxInstance");
			var renderer = prefab.AddComponent<SpriteRenderer>();
			// The anim player and the FxInstance share this one renderer, so the frames the player
			// sets are the ones the instance's renderer shows.
			var animPlayer = Inspector.Set(prefab.AddComponent<CharacterAnimPlayer>(), "_renderer", renderer);
			var instance = prefab.AddComponent<FxInstance>();
			Inspector.Set(instance, "_renderer", renderer);
			Inspector.Set(instance, "_animPlayer", animPlayer);
			// The material may be null, since jobs 6 and 9 call this without one.
			Inspector.Set(instance, "_defaultMaterial", defaultMaterial);
			// The player object is kept inactive until its pooler fields are set. Whatever runs on
			// activation then finds them wired.
			var playerObject = Inactive("FxPlayer");
			var player = playerObject.AddComponent<FxPlayer>();
			Inspector.Set(player, "_pooler._prefab", instance);
			// On first use, BehaviourPooler makes two clones up front. Get creates more only once
			// both are taken.
			Inspector.Set(player, "_pooler._count", 2);
			playerObject.SetActive(true);
			return player;
		}

		/// <summary>
		/// A camera at rest at (0, 0, -10), its shake option set to the given value.
		/// </summary>
		public static CamShake CreateCamShake(bool option)
		{
			// The camera is wired while inactive. Its rest position (0, 0, -10) is the reference
			// that the "after" printouts of job 1 are read against.
			var camera = Inactive("Camera");
			camera.transform.localPosition = new Vector3(0, 0, -10);
			var shake = camera.AddComponent<CamShake>();
			// The option asset is read through a BoolValueRef field. Passing false is how job 1
			// builds a camera whose option is off.
			var value = ScriptableObject.CreateInstance<BoolValue>();
			value.Value = option;
			Inspector.Set(shake, "_activeOption._value", value);
			camera.SetActive(true);
			return shake;
		}

		/// <summary>
		/// A WeaponSheet of a new system.
		/// </summary>
		public static WeaponSheet CreateWeapon(out WeaponSystem system)
		{
			// The system goes out to the caller. Job 10 keys a system sheet by it, and job 12
			// looks it up.
			system = ScriptableObject.CreateInstance<WeaponSystem>();
			return Inspector.Set(ScriptableObject.CreateInstance<WeaponSheet>(), "_system", system);
		}

		/// <summary>
		/// A table whose global override sheet is the given one.
		/// </summary>
		public static WeaponFxTable CreateWeaponFxTable(WeaponFxSheet overrideSheet)
		{
			// The override sheet is wrapped in a reference asset through its _object field. That
			// reference becomes the table's global override entry.
			var reference = Inspector.Set(ScriptableObject.CreateInstance<WeaponFxSheetReference>(), "_object", overrideSheet);
			return Inspector.Set(ScriptableObject.CreateInstance<WeaponFxTable>(), "_overrideweaponEntry", reference);
		}

		public static void AddSystemSheet(WeaponFxTable table, WeaponSystem system, WeaponSystemFxSheet sheet)
		{
			// The key is the system's UniqueId, which is made once and then kept. IdHandle
			// equality compares type and id, so a later look-up with a freshly made handle still
			// matches this entry. If a key is repeated, the first entry wins.
			var handle = new WeaponSystemHandle();
			handle.SetId(system.UniqueId);
			Inspector.Add(table, "_weaponSystemFxs._entries", ("Key", handle), ("Value", sheet));
		}

		public static void AddWeaponSheet(WeaponFxTable table, WeaponSheet weapon, WeaponFxSheet sheet)
		{
			// Weapon sheets are keyed the same way by WeaponSheet.UniqueId. Job 10 adds two, one
			// each for two different weapons.
			var handle = new WeaponHandle();
			handle.SetId(weapon.UniqueId);
			Inspector.Add(table, "_weaponSheetFxs._entries", ("Key", handle), ("Value", sheet));
		}

		/// <summary>
		/// Callers add and wire components while the object is inactive, then activate it
		/// themselves.
		/// </summary>
		public static GameObject Inactive(string name)
		{
			var gameObject = new GameObject(name);
			gameObject.SetActive(false);
			return gameObject;
		}

		/// <summary>
		/// Starts the routine and advances frames until it ends; gives the frames it took.
		/// </summary>
		public static int Run(IEnumerator routine, Action<int> eachFrame = null)
		{
			// Coroutine.Start resumes the routine at once, so it runs up to its first yield before
			// the frame 0 callback. A routine that yields null twice is resumed at step 1, ends at
			// step 2 and returns 2. One that never yields is already done, and Run returns 0.
			var wait = CoroutineHelper.StartCoroutine(routine);
			var frames = 0;
			eachFrame?.Invoke(0);
			// The cap stops a routine that never ends after 1000 steps, so 1000 also means it did
			// not finish.
			while (!wait.IsDone && frames < 1000)
			{
				EngineLoop.Step();
				eachFrame?.Invoke(++frames);
			}
			return frames;
		}
	}

	public static class Program
	{
		public static void Main()
		{
			// The table must be registered before any effect job loads "fx".
			Setup.RegisterFxTable();

			Job("1. Camera shake");
			var cam = Setup.CreateCamShake(true);
			Setup.Run(cam.PerformShake(0.5f, 0.3f, true, true), f => { if (f == 3) Print("PerformShake, frame 3", cam.transform.localPosition); });
			Print("after", cam.transform.localPosition);
			Setup.Run(CamShake.ShakeX(0.5f, 0.3f), f => { if (f == 3) Print("ShakeX, frame 3", cam.transform.localPosition); });
			Print("after", cam.transform.localPosition);
			// Clear also destroys the CoroutineHelper runner. The next StartCoroutine sees it as
			// null and makes a new one.
			EngineLoop.Clear();
			var off = Setup.CreateCamShake(false);
			// With the option off, only the number of frames taken is printed.
			Print("option off, frames taken", Setup.Run(off.PerformShake(0.5f, 0.3f, true, true)));
			Setup.Run(off.PerformShake(0.5f, 0.3f, true, true, force: true), f => { if (f == 3) Print("option off, forced, frame 3", off.transform.localPosition); });
			Print("after", off.transform.localPosition);
			EngineLoop.Clear();

			Job("2. Timeline shake");
			cam = Setup.CreateCamShake(true);
			var clip = ScriptableObject.CreateInstance<CameraShakeClip>();
			(clip.CamShakeActive, clip.RectShakeActive, clip.CamShakeIntencity, clip.RectShakeIntencity) = (true, true, 0.5f, 8f);
			// Each panel is created active and handed to the clip through an ExposedReference's
			// defaultValue. The camera and panel printouts are then read against the start
			// positions (100, 50, 0) and (-100, 50, 0).
			var panels = new[] { new Vector3(100, 50, 0), new Vector3(-100, 50, 0) }.Select(position =>
			{
				var panel = new GameObject("Panel").AddComponent<RectTransform>();
				panel.localPosition = position;
				clip.RectTransformsObjects.Add(new RectTransformObject { RectTransform = new ExposedReference<RectTransform> { defaultValue = panel } });
				return panel;
			}).ToList();
			// The playable is made with a default graph and a null owner. The camera goes to
			// ProcessFrame as the player data.
			var playable = clip.CreatePlayable(default, null);
			playable.SetDuration(0.5);
			((ScriptPlayable<CameraShakeBehaviour>)playable).GetBehaviour().ProcessFrame(playable, default, cam);
			// Each step lasts the default 1/60 s.
			EngineLoop.Steps(3);
			Print("frame 3: camera, panels", cam.transform.localPosition, panels[0].localPosition, panels[1].localPosition);
			// 60 more steps at 1/60 s make the second of the label, after the first 3 frames.
			EngineLoop.Steps(60);
			Print("after 1 s: camera, panels", cam.transform.localPosition, panels[0].localPosition, panels[1].localPosition);
			EngineLoop.Clear();

			Job("3. Grid tilt");
			// cellSize is printed before the tilt, at frame 3, and after the routine ends.
			var grid = new GameObject("Grid").AddComponent<Grid>();
			Print("cellSize before", grid.cellSize);
			Setup.Run(GridTilt.Tilt(grid, 0.2f, 0.3f), f => { if (f == 3) Print("frame 3", grid.cellSize); });
			Print("after", grid.cellSize);
			EngineLoop.Clear();

			Job("4. Play an effect");
			// The "Glow" material goes to the first effect, while the player itself defaults to
			// "Default". The material column of PrintInstances tells the two apart.
			var material = new Material { name = "Glow" };
			Setup.CreateFxPlayer(new Material { name = "Default" });
			Setup.Run(FxPlayer.Play(Setup.Fx("boom").Get(new Vector3(2, 3, 0), true, 5, "Fx", material, 8)), PrintInstances);
			Print("PlayAfter 3 frames");
			Setup.Run(FxPlayer.PlayAfter(Setup.Fx("spark").Get(new Vector3(1, 1, 0)), 3), PrintInstances);
			Print("Play with a sprite list");
			// No anim is named "none", so the three custom sprites given here are the only frames
			// on offer.
			Setup.Run(FxPlayer.Play(Setup.Fx("none").Get(new Vector3(0, 2, 0)), Setup.Sprites("custom", 3)), PrintInstances);

			Job("5. Play effects together");
			// No Clear ran since job 4, so this reuses job 4's FxPlayer and its pool.
			var taken = Setup.Run(FxPlayer.PlayParallel(Setup.Fx("boom").Get(), Setup.Fx("spark").Get(new Vector3(1, 0, 0)), Setup.Fx("beam").Get(new Vector3(2, 0, 0))), PrintInstances);
			Print("frames taken", taken);
			EngineLoop.Clear();

			Job("6. Play and move an effect");
			// Clear destroyed the previous player, so a new one is made, this time without a
			// default material.
			Setup.CreateFxPlayer();
			Setup.Run(FxPlayer.PlayAndLerp(Setup.Fx("spark").Get(Vector3.zero, endLerpPosition: new Vector3(4, 0, 0), lerpFrames: 4)), PrintInstances);
			Print("override frames, 2 frames late");
			// As in job 4, "none" names no anim, so the custom sprite list supplies the frames.
			Setup.Run(FxPlayer.PlayAndLerp(Setup.Fx("none").Get(new Vector3(0, 1, 0), endLerpPosition: new Vector3(0, 3, 0), lerpFrames: 2), Setup.Sprites("custom", 3), 2), PrintInstances);
			EngineLoop.Clear();

			Job("7. The effect table");
			// LoadTable runs as a routine, so Run's steps advance any wait inside it.
			Setup.Run(FxPlayer.LoadTable());
			Print("GetAnimation(boom) frames", FxPlayer.GetAnimation(Setup.Fx("boom")).Sprites.Count);
			// The using block disposes the effect right after its preview is printed.
			using (var spark = Setup.Fx("spark").Get()) Print("EditorPreview(spark)", FxPlayer.EditorPreview(spark));
			FxPlayer.ReleaseTable();
			Print("ReleaseTable: released");

			Job("8. Effect on enable");
			// Spark has three frames, spark_0 to spark_2. CharacterAnimPlayer.Update advances one
			// frame per step only while ticking and holds the last one. The four printouts
			// therefore show how far enabling, disabling and re-enabling let the animation run.
			var fxObject = Setup.Inactive("FxAnimPlayer");
			var fxRenderer = fxObject.AddComponent<SpriteRenderer>();
			var fxAnimPlayer = fxObject.AddComponent<FxAnimPlayer>();
			Inspector.Set(fxAnimPlayer, "_fx", Setup.Fx("spark"));
			Inspector.Set(fxAnimPlayer, "_player", Inspector.Set(fxObject.AddComponent<CharacterAnimPlayer>(), "_renderer", fxRenderer));
			fxObject.SetActive(true);
			Print("enabled", fxRenderer.sprite);
			EngineLoop.Steps(2);
			Print("2 frames later", fxRenderer.sprite);
			fxObject.SetActive(false);
			EngineLoop.Steps(2);
			Print("disabled, 2 frames later", fxRenderer.sprite);
			fxObject.SetActive(true);
			Print("enabled again", fxRenderer.sprite);
			EngineLoop.Clear();

			Job("9. Area impact");
			Setup.CreateFxPlayer();
			// The weapon's own system is the one listed in the impact entry's validSystems.
			var weapon = Setup.CreateWeapon(out var system);
			var impact = ScriptableObject.CreateInstance<CompositeImpactFx>();
			Inspector.Add(impact, "_entries", ("validSystems", new List<WeaponSystem> { system }), ("delay", 2), ("north", Setup.Fx("n")),
				("northEast", Setup.Fx("ne")), ("northWest", Setup.Fx("nw")), ("southWest", Setup.Fx("sw")), ("west", Setup.Fx("w")));
			// The cells sit around the pivot (2, 2), and each elevated position is raised 0.5 in
			// y.
			var pivot = new Node { x = 2, y = 2 };
			var cells = new[] { (2, 3), (3, 3), (2, 1), (1, 1), (3, 2) }.Select(c => new Node { x = c.Item1, y = c.Item2, ElevatedPosition = new Vector3(c.Item1, c.Item2 + 0.5f, 0) }).ToList();
			// Only frames 0 to 3 are printed.
			Setup.Run(impact.Play(weapon, pivot, cells, "Fx", 3), f => { if (f < 4) PrintInstances(f); });
			// The same call with a single cell checks whether Play returns null.
			Print("a single cell gives null", impact.Play(weapon, pivot, cells.Take(1).ToList(), "Fx", 3) == null);
			EngineLoop.Clear();

			Job("10. Projectile effects");
			var other = Setup.CreateWeapon(out var otherSystem);
			var systemSheet = ScriptableObject.CreateInstance<WeaponSystemFxSheet>();
			systemSheet.impactFx = Setup.Fx("boom");
			systemSheet.orientedImpactFx.front.Add(Setup.Fx("spark"));
			systemSheet.orientedImpactFx.back.Add(Setup.Fx("beam"));
			systemSheet.offset.northOffset = new Vector3(1, 2, 0);
			systemSheet.offset.westOffset = new Vector3(3, 1, 0);
			systemSheet.anims.frontRef.Add(new AssetReferenceAtlasedSprite("projectile_front"));
			systemSheet.anims.backRef.Add(new AssetReferenceAtlasedSprite("projectile_back"));
			(systemSheet.framesBeforeFire, systemSheet.speed, systemSheet.camshake.camShakeIntensity, systemSheet.camshake.camShakeDuration) = (2, 3, 0.3f, 0.5f);
			systemSheet.tilingFx.frontFx = systemSheet.tilingFx.backFx = Setup.Fx("beam");
			systemSheet.tilingFx.frontTipFx = Setup.Fx("beam_tip");
			systemSheet.tilingFx.tilingOffset = new Vector3(1, 0.5f, 0);
			systemSheet.tilingFx.tipOffset = new Vector3(0.5f, 0.25f, 0);
			// The weapon sheet overrides the system sheet's impact fx and speed. The global
			// override sheet below overrides only framesBeforeFire.
			var weaponSheet = ScriptableObject.CreateInstance<WeaponFxSheet>();
			(weaponSheet.overrideImpactFx, weaponSheet.impactFx, weaponSheet.overrideSpeed, weaponSheet.speed) = (true, Setup.Fx("n"), true, 6);
			var overrideSheet = ScriptableObject.CreateInstance<WeaponFxSheet>();
			(overrideSheet.overrideFramesBeforeFire, overrideSheet.framesBeforeFire) = (true, 7);
			var fxTable = Setup.CreateWeaponFxTable(overrideSheet);
			Setup.AddSystemSheet(fxTable, system, systemSheet);
			Setup.AddWeaponSheet(fxTable, weapon, weaponSheet);
			// The other weapon gets an empty sheet. Its own system has no system sheet in the
			// table, which jobs 11 and 12 rely on.
			Setup.AddWeaponSheet(fxTable, other, ScriptableObject.CreateInstance<WeaponFxSheet>());
			foreach (var direction in new[] { EDirection.S, EDirection.N })
			{
				fxTable.TryGetProjectileConfig(weapon, direction, out var config);
				Print($"{direction}: impact fx", string.Join(" ", config.impactFx.Select(h => h.Id)));
				Print($"{direction}: offset, sprites, flipX", config.offsetFromAttacker, config.spritesRef[0], config.flipX);
				Print($"{direction}: framesBeforeFire, speed, camshake", config.framesBeforeFire, config.speed, config.camShakeIntensity, config.camShakeDuration);
				// Free hands the config back once it is printed, and it is not read again.
				config.Free();
			}

			Job("11. Beam effects");
			foreach (var direction in new[] { EDirection.S, EDirection.N })
			{
				fxTable.TryGetTilingFxConfig(weapon, direction, out var beam);
				Print($"{direction}: fx, tip fx, flipX", beam.fx.Id, beam.tipFx.Id, beam.flipX);
				Print($"{direction}: GetOffset(0), GetOffset(1)", beam.GetOffset(0), beam.GetOffset(1));
				beam.Free();
			}
			// This prints whether a weapon that has no system sheet gets a beam config.
			Print("weapon with no valid fx", fxTable.TryGetTilingFxConfig(other, EDirection.S, out _));

			Job("12. Sheet look-ups");
			Print("TryGetSystemEntry: found, not found", fxTable.TryGetSystemEntry(system, out _), fxTable.TryGetSystemEntry(otherSystem, out _));
			// The new weapon was never added, and its fresh UniqueId matches no key.
			Print("TryGetSheetEntry: found, not found", fxTable.TryGetSheetEntry(weapon, out _), fxTable.TryGetSheetEntry(Setup.CreateWeapon(out _), out _));
		}

		/// <summary>
		/// One line is printed per FxInstance found, showing its sprite, position, flip, sorting
		/// layer and order, material and object layer.
		/// </summary>
		private static void PrintInstances(int frame)
		{
			foreach (var instance in Object.FindObjectsOfType<FxInstance>())
			{
				var renderer = instance.gameObject.GetComponent<SpriteRenderer>();
				Print($"  frame {frame}", renderer.sprite, instance.transform.position, $"flip {renderer.flipX}",
					$"layer {renderer.sortingLayerName}/{renderer.sortingOrder}", renderer.material, $"object layer {instance.gameObject.layer}");
			}
		}

		/// <summary>
		/// Each header starts with a blank line.
		/// </summary>
		private static void Job(string title) => Console.WriteLine($"\n== {title}");

		/// <summary>
		/// With no values, only the label is printed. Otherwise the output reads "label: a, b".
		/// </summary>
		private static void Print(string label, params object[] values) => Console.WriteLine(values.Length == 0 ? label : $"{label}: {string.Join(", ", values)}");
	}
}
