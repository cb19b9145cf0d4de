using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Rentetor.Example;
using Rentetor.MetalSlug.Fx;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Rentetor.Tests
{
	/// <summary>
	/// The engine's state is shared: each test builds its scene as the start does and clears it.
	/// </summary>
	public abstract class SceneTest : IDisposable
	{
		static SceneTest() => Setup.RegisterFxTable();

		public void Dispose() => EngineLoop.Clear();

		/// <summary>
		/// Runs the routine to its end; per frame, the active effects as "sprite@position", sorted.
		/// </summary>
		protected static List<string> Frames(IEnumerator routine) =>
			Frames(routine, i => $"{Renderer(i).sprite}@{i.transform.position}");

		private protected static List<string> Frames(IEnumerator routine, Func<FxInstance, string> show)
		{
			var frames = new List<string>();
			Setup.Run(routine, f => frames.Add(string.Join(" ", Object.FindObjectsOfType<FxInstance>().Select(show).OrderBy(shown => shown))));
			return frames;
		}

		protected static SpriteRenderer Renderer(Component component) => component.gameObject.GetComponent<SpriteRenderer>();

		protected static float Distance(Vector3 a, Vector3 b) => MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
	}
}
