using System;
using System.Collections;
using Rentetor.Example;
using Rentetor.MetalSlug.Characters;
using Rentetor.MetalSlug.Fx;
using Rentetor.Helpers.Coroutines;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Rentetor.Tests
{
	public class FxPlayerTests : SceneTest
	{
		[Fact]
		public void Play_LoadsTheTableThenShowsEachFrameWithTheConfigOnAPooledInstance()
		{
			// The table is released first, so Play has to load it. That load is the blank first
			// frame.
			FxPlayer.ReleaseTable();
			var glow = new Material();
			Setup.CreateFxPlayer(new Material());
			var frames = Frames(FxPlayer.Play(Setup.Fx("boom").Get(new Vector3(2, 3, 0), true, 5, "Fx", glow, 8)), i =>
			{
				var r = Renderer(i);
				Assert.True(r.flipX && r.sortingLayerName == "Fx" && r.sortingOrder == 5 && r.material == glow && i.gameObject.layer == 8);
				return $"{r.sprite}@{i.transform.position}";
			});
			Assert.Equal(new[] { "", "boom_0@(2.00, 3.00, 0.00)", "boom_1@(2.00, 3.00, 0.00)", "boom_2@(2.00, 3.00, 0.00)", "boom_3@(2.00, 3.00, 0.00)", "", "" }, frames);
			// After the last sprite the instance returns to the pool, so none is active.
			Assert.Empty(Object.FindObjectsOfType<FxInstance>());
		}

		[Fact]
		public void Play_GivesTheConfigBackResetSoAnEarlierMaterialIsNotReused()
		{
			var fallback = new Material();
			Setup.CreateFxPlayer(fallback);
			var config = Setup.Fx("boom").Get(Vector3.zero, material: new Material());
			Setup.Run(FxPlayer.Play(config));
			var next = Setup.Fx("spark").Get();
			// Configs are pooled. The next Get hands back the same object, reset, so the earlier
			// material is gone and the player's default is used.
			Assert.Same(config, next);
			Assert.Null(next.material);
			// The sprite-list and lerp plays also fall back after a play with its own material.
			foreach (var play in new Func<FxConfig, IEnumerator>[] { FxPlayer.Play, fx => FxPlayer.Play(fx, Setup.Sprites("custom", 3)), fx => FxPlayer.PlayAndLerp(fx), fx => FxPlayer.PlayAndLerp(fx, Setup.Sprites("custom", 3)) })
			{
				Frames(play(next), i =>
				{
					Assert.Same(fallback, Renderer(i).material);
					return "";
				});
				Setup.Run(FxPlayer.Play(Setup.Fx("boom").Get(Vector3.zero, material: new Material())));
				next = Setup.Fx("spark").Get();
			}
		}

		[Fact]
		public void PlayAfter_WaitsTheDelay_AndPlayWithSpritesShowsThem()
		{
			Setup.CreateFxPlayer();
			Setup.Run(FxPlayer.LoadTable());
			// A delay of 3 gives three blank frames before spark_0.
			Assert.Equal(new[] { "", "", "", "spark_0", "spark_1", "spark_2", "", "" }, Frames(FxPlayer.PlayAfter(Setup.Fx("spark").Get(), 3), i => Renderer(i).sprite.name));
			// With a sprite list, the table's frames are not used: spark shows custom_0 to
			// custom_2.
			Assert.Equal(new[] { "custom_0", "custom_1", "custom_2", "", "" }, Frames(FxPlayer.Play(Setup.Fx("spark").Get(), Setup.Sprites("custom", 3)), i => Renderer(i).sprite.name));
		}

		[Fact]
		public void PlayParallel_PlaysAllAtOnceAndEndsWithTheLast()
		{
			Setup.CreateFxPlayer();
			Setup.Run(FxPlayer.LoadTable());
			var frames = Frames(FxPlayer.PlayParallel(Setup.Fx("spark").Get(), Setup.Fx("boom").Get(), Setup.Fx("beam").Get()), i => Renderer(i).sprite.name);
			// Each fx stops after its own frames.
			Assert.Equal(new[] { "beam_0 boom_0 spark_0", "beam_1 boom_1 spark_1", "boom_2 spark_2", "boom_3", "" }, frames.GetRange(0, 5));
			// The trailing blank frames are only bounded, 5 to 7 frames in all.
			Assert.InRange(frames.Count, 5, 7);
		}

		[Fact]
		public void PlayAndLerp_LoadsTheTableAndMovesTheInstanceOverLerpFrames()
		{
			FxPlayer.ReleaseTable();
			Setup.CreateFxPlayer();
			// Four lerp frames from 0 to 4 move one unit a frame.
			var frames = Frames(FxPlayer.PlayAndLerp(Setup.Fx("beam").Get(Vector3.zero, endLerpPosition: new Vector3(4, 0, 0), lerpFrames: 4)), i => i.transform.position.ToString());
			Assert.Equal(new[] { "(0.00, 0.00, 0.00)", "(1.00, 0.00, 0.00)", "(2.00, 0.00, 0.00)", "(3.00, 0.00, 0.00)", "(4.00, 0.00, 0.00)" }, frames.GetRange(0, 5));
			frames = Frames(FxPlayer.PlayAndLerp(Setup.Fx("beam").Get(Vector3.zero, endLerpPosition: new Vector3(0, 2, 0), lerpFrames: 2), Setup.Sprites("custom", 3), 1));
			// A delay of 1 leaves the first frame blank. The move ends at (0, 2, 0) after 2 frames
			// and holds while the third sprite shows.
			Assert.Equal(new[] { "", "custom_0@(0.00, 1.00, 0.00)", "custom_1@(0.00, 2.00, 0.00)", "custom_2@(0.00, 2.00, 0.00)" }, frames.GetRange(0, 4));
		}

		[Fact]
		public void Table_LoadsOnceWhileALoadIsUnderWay_AndIsReadUntilReleased()
		{
			FxPlayer.ReleaseTable();
			var first = CoroutineHelper.StartCoroutine(FxPlayer.LoadTable());
			var second = CoroutineHelper.StartCoroutine(FxPlayer.LoadTable());
			// The second load waits on the first rather than loading again, and one step finishes
			// both.
			Assert.False(second.IsDone);
			EngineLoop.Step();
			Assert.True(first.IsDone && second.IsDone);
			Assert.Equal(4, FxPlayer.GetAnimation(Setup.Fx("boom")).Sprites.Count);
			using (var spark = Setup.Fx("spark").Get()) Assert.Equal("spark_0", FxPlayer.EditorPreview(spark).name);
			Assert.Null(FxPlayer.GetAnimation(Setup.Fx("none")));
			FxPlayer.ReleaseTable();
			// After release, look-ups throw.
			Assert.Throws<System.NullReferenceException>(() => FxPlayer.GetAnimation(Setup.Fx("boom")));
			// A play that started earlier but asks for the table after the load began still plays.
			Setup.CreateFxPlayer();
			// This play starts before the play that reloads the table, yet it has finished when
			// that play ends.
			var later = CoroutineHelper.StartCoroutine(FxPlayer.PlayAfter(Setup.Fx("spark").Get(), 1));
			Setup.Run(FxPlayer.Play(Setup.Fx("boom").Get()));
			Assert.True(later.IsDone);
		}

		[Fact]
		public void FxAnimPlayer_PlaysOnEnableAndStopsOnDisable()
		{
			var view = new GameObject("View");
			var renderer = view.AddComponent<SpriteRenderer>();
			var player = Inspector.Set(view.AddComponent<CharacterAnimPlayer>(), "_renderer", renderer);
			var fxObject = Setup.Inactive("FxAnimPlayer");
			var fxAnimPlayer = fxObject.AddComponent<FxAnimPlayer>();
			Inspector.Set(fxAnimPlayer, "_fx", Setup.Fx("spark"));
			Inspector.Set(fxAnimPlayer, "_player", player);
			fxObject.SetActive(true);
			EngineLoop.Step();
			// One step after enabling, the second sprite shows.
			Assert.Equal("spark_1", renderer.sprite.name);
			fxObject.SetActive(false);
			EngineLoop.Step();
			// Disabling stops the anim, so the sprite stays where it was.
			Assert.Equal("spark_1", renderer.sprite.name);
			fxObject.SetActive(true);
			// Enabling again restarts from the first sprite at once.
			Assert.Equal("spark_0", renderer.sprite.name);
		}
	}
}
