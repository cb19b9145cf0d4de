using System.Collections.Generic;
using System.Linq;
using Rentetor.Example;
using Rentetor.MetalSlug.Fx;
using Rentetor.MetalSlug.Pathfinding;
using Rentetor.MetalSlug.Weapons;
using UnityEngine;
using Xunit;

namespace Rentetor.Tests
{
	public class CompositeImpactFxTests : SceneTest
	{
		private readonly WeaponSheet _weapon;
		private readonly WeaponSystem _system;
		private readonly CompositeImpactFx _impact = ScriptableObject.CreateInstance<CompositeImpactFx>();
		private readonly Node _pivot = new() { x = 2, y = 2 };

		public CompositeImpactFxTests()
		{
			_weapon = Setup.CreateWeapon(out _system);
			Setup.CreateFxPlayer();
		}

		private void AddEntry(List<WeaponSystem> systems, List<WeaponSheet> weapons) =>
			Inspector.Add(_impact, "_entries", ("validSystems", systems), ("validWeapons", weapons), ("delay", 2), ("north", Setup.Fx("n")),
				("northEast", Setup.Fx("ne")), ("northWest", Setup.Fx("nw")), ("southWest", Setup.Fx("sw")), ("west", Setup.Fx("w")));

		private static List<Node> Cells(params (int x, int y)[] cells) => cells.Select(c => new Node { x = c.x, y = c.y, ElevatedPosition = new Vector3(c.x, c.y + 0.5f, 0) }).ToList();

		[Fact]
		public void Play_AfterTheDelay_PlaysTheDirectionalFxOfEachCellFlippedBySide()
		{
			// The entry is found by system alone, since the weapon list is empty.
			AddEntry(new List<WeaponSystem> { _system }, new List<WeaponSheet>());
			var cells = Cells((2, 3), (3, 3), (1, 3), (2, 1), (3, 1), (1, 1), (3, 2), (1, 2));
			// Five directional fx cover all eight neighbours. The other three directions reuse one
			// of them flipped.
			var frames = Frames(_impact.Play(_weapon, _pivot, cells, "Fx", 3), i => $"{Renderer(i).sprite.name}{(Renderer(i).flipX ? "/flip" : "")}@{i.transform.position}");
			// Frame 1 is empty because of the entry's delay of 2.
			Assert.Equal("", frames[1]);
			Assert.Equal(string.Join(" ", new[]
			{
				"n_0@(2.00, 3.50, 0.00)", "ne_0@(3.00, 3.50, 0.00)", "nw_0@(1.00, 3.50, 0.00)", "w_0/flip@(2.00, 1.50, 0.00)",
				"nw_0/flip@(3.00, 1.50, 0.00)", "sw_0@(1.00, 1.50, 0.00)", "n_0/flip@(3.00, 2.50, 0.00)", "w_0@(1.00, 2.50, 0.00)"
			}.OrderBy(s => s)), frames.Find(f => f != ""));
		}

		[Fact]
		public void Play_FindsTheEntryByWeaponToo_AndGivesNullWithoutOne()
		{
			var cells = Cells((2, 3), (3, 3));
			// With no entry yet, Play gives null.
			Assert.Null(_impact.Play(_weapon, _pivot, cells, "Fx", 0));
			// An entry with no systems still matches through its weapon list.
			AddEntry(new List<WeaponSystem>(), new List<WeaponSheet> { _weapon });
			Assert.NotNull(_impact.Play(_weapon, _pivot, cells, "Fx", 0));
			// A null weapon, a null pivot, one cell or no cells all give null.
			Assert.Null(_impact.Play(null, _pivot, cells, "Fx", 0));
			Assert.Null(_impact.Play(_weapon, null, cells, "Fx", 0));
			Assert.Null(_impact.Play(_weapon, _pivot, Cells((2, 3)), "Fx", 0));
			Assert.Null(_impact.Play(_weapon, _pivot, new List<Node>(), "Fx", 0));
		}
	}
}
