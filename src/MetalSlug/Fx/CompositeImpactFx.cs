/*
 * Spreads impact fx over every node of an area of effect, picking each node's fx by its direction
 * from the pivot. The public Play takes the first serialized entry that lists the weapon's system
 * or sheet. The private Play then waits that entry's delay in frames, builds one FxConfig per node
 * and plays them together through FxPlayer.PlayParallel.
 */
using System.Collections;
using System.Collections.Generic;
using Rentetor.MetalSlug.Pathfinding;
using Rentetor.MetalSlug.Weapons;
using Rentetor.Tools;
using UnityEngine;

namespace Rentetor.MetalSlug.Fx
{
	public class CompositeImpactFx : RentetorScriptableObject
	{
		[System.Serializable]
		private struct SEntry
		{
			public List<WeaponSystem> validSystems;
			public List<WeaponSheet> validWeapons;
			public int delay;
			public FxHandle north;
			public FxHandle northEast;
			public FxHandle northWest;
			public FxHandle southWest;
			public FxHandle west;

			/// <summary>
			/// Compares grid coordinates only. For example, pivot (3,3) and node (4,2) gives
			/// northWest flipped, and (4,3) gives north flipped. A node equal to the pivot falls
			/// through to west, unflipped.
			/// </summary>
			public FxHandle GetFx(Node pivot, Node node, out bool flip)
			{
				int px = pivot.x, py = pivot.y;
				int nx = node.x, ny = node.y;
				
				// node is above the pivot
				if (ny > py)
				{
					flip = false;
					if (nx == px) return this.north;
					if (nx > px) return this.northEast;
					return this.northWest;
				}
				// node is below the pivot
				if (ny < py)
				{
					flip = true;
					if (nx == px) return this.west;
					if (nx > px) return this.northWest;
					flip = false;
					return this.southWest;
				}
				
				// same row : pick by x side
				if (nx > px)
				{
					flip = true;
					return this.north;
				}
				flip = false;
				return this.west;
			}
		}
		
		[SerializeField] private List<SEntry> _entries;

		public IEnumerator Play(
			WeaponSheet weapon,
			Node pivot,
			List<Node> aoe,
			string sortingLayer,
			int sortingOrder)
		{
			// Gives null instead of an enumerator when there is nothing to spread: no weapon, no
			// pivot, or an area of zero or one node, and likewise when no entry matches.
			if (weapon.IsNull() ||
			    pivot == null ||
			    aoe.IsNullOrEmpty() ||
			    aoe.Count == 1) return null;

			foreach (var entry in _entries)
			{
				if (entry.validSystems.Contains(weapon.System) ||
				    entry.validWeapons.Contains(weapon))
					return Play(entry, pivot, aoe, sortingLayer, sortingOrder);
			}

			return null;
		}
		
		private IEnumerator Play(SEntry entry, Node pivot, List<Node> originalAoe, string sortingLayer, int sortingOrder)
		{
			using var _ = originalAoe.Pool(out var aoe);
			using var __ = PoolableList<FxConfig>.Pool(out var routines);

			yield return Tick.WaitForFrames(entry.delay);

			foreach (var node in aoe)
			{
				var fx = entry.GetFx(pivot, node, out bool flip);
				var pos = node.ElevatedPosition;
				routines.Add(fx.Get(pos, flip, sortingOrder, sortingLayer));
			}

			yield return FxPlayer.PlayParallel(routines);
		}
	}
}
