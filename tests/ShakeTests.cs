using System.Collections.Generic;
using Rentetor.Example;
using Rentetor.MetalSlug.Fx;
using Rentetor.Tools.Timelines;
using UnityEngine;
using UnityEngine.Playables;
using Xunit;

namespace Rentetor.Tests
{
	public class ShakeTests : SceneTest
	{
		[Fact]
		public void PerformShake_MovesTheRootWithinIntensityThenRestsAndCallsBack()
		{
			var shake = Setup.CreateCamShake(true);
			var rest = shake.transform.localPosition;
			var offsets = new List<float>();
			// The callback runs while shaking, and its last call sees the root back at rest.
			Setup.Run(shake.PerformShake(0.5f, 0.2f, true, true, callback: () => offsets.Add(Distance(shake.transform.localPosition, rest))));
			Assert.Contains(offsets, d => d > 0);
			// The offset never exceeds the 0.5 intensity. The extra 0.0001 covers float error.
			Assert.All(offsets, d => Assert.InRange(d, 0, 0.5001f));
			Assert.Equal(0, offsets[^1]);
			Assert.Equal(rest, shake.transform.localPosition);
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void PerformShake_WithTheOptionOff_RunsOnlyWhenForced(bool force)
		{
			var shake = Setup.CreateCamShake(false);
			var calls = 0;
			Setup.Run(shake.PerformShake(0.5f, 0.2f, true, true, force, () => calls++));
			// With the option off, only force lets the shake run and call back.
			Assert.Equal(force, calls > 0);
		}

		[Fact]
		public void ShakeX_ShakesTheSceneCamShakeOnXOnly()
		{
			var shake = Setup.CreateCamShake(true);
			var rest = shake.transform.localPosition;
			var xs = new List<float>();
			// ShakeX is static and finds the scene's CamShake. Only x moves; y never does.
			Setup.Run(CamShake.ShakeX(0.5f, 0.2f), f =>
			{
				xs.Add(shake.transform.localPosition.x);
				Assert.Equal(rest.y, shake.transform.localPosition.y);
			});
			Assert.Contains(xs, x => x != rest.x);
			Assert.Equal(rest, shake.transform.localPosition);
		}

		[Fact]
		public void CameraShakeClip_ShakesCameraAndPanelsForTheClipDuration()
		{
			var shake = Setup.CreateCamShake(true);
			var rest = shake.transform.localPosition;
			var panel = new GameObject("Panel").AddComponent<RectTransform>();
			panel.localPosition = new Vector3(100, 50, 0);
			var clip = ScriptableObject.CreateInstance<CameraShakeClip>();
			(clip.CamShakeActive, clip.RectShakeActive, clip.CamShakeIntencity, clip.RectShakeIntencity) = (true, true, 0.5f, 8f);
			// The same panel listed twice still shakes and comes back to rest.
			for (var i = 0; i < 2; i++) clip.RectTransformsObjects.Add(new RectTransformObject { RectTransform = new ExposedReference<RectTransform> { defaultValue = panel } });
			var playable = clip.CreatePlayable(default, null);
			// This is a 0.3 s clip: still shaking after 12 steps and at rest after 32.
			playable.SetDuration(0.3);
			((ScriptPlayable<CameraShakeBehaviour>)playable).GetBehaviour().ProcessFrame(playable, default, shake);

			EngineLoop.Steps(12);
			Assert.NotEqual(rest, shake.transform.localPosition);
			Assert.NotEqual(new Vector3(100, 50, 0), panel.localPosition);
			EngineLoop.Steps(20);
			Assert.Equal(rest, shake.transform.localPosition);
			Assert.Equal(new Vector3(100, 50, 0), panel.localPosition);
		}

		[Fact]
		public void GridTilt_ChangesTheCellSizeThenRestoresIt()
		{
			var grid = new GameObject("Grid").AddComponent<Grid>();
			var sizes = new List<Vector3>();
			// The cell size starts at (1, 1, 0) and strays at most 0.2 from it.
			Setup.Run(GridTilt.Tilt(grid, 0.2f, 0.2f), f => sizes.Add(grid.cellSize));
			Assert.Contains(sizes, size => Distance(size, new Vector3(1, 1, 0)) > 0);
			Assert.All(sizes, size => Assert.InRange(Distance(size, new Vector3(1, 1, 0)), 0, 0.2001f));
			Assert.Equal(new Vector3(1, 1, 0), grid.cellSize);
		}
	}
}
