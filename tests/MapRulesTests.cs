/*
 * Tests MapGeneratorScript's tile check directly, then checks the generated level's geometry for
 * two seeds and map sizes. In setUp, the sizes are written to the first tileset's generator. The
 * tests then read the tiles back by grid cell with Play.Tiles and Play.Kind.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The rules the level's passes rest on, through MapGeneratorScript itself.
public class MapRulesTests
{
	[Fact]
	public void TileCheckIsTrueOnlyWhenEveryEntryIsTheGivenPrefab()
	{
		MapGeneratorScript generator = new GameObject("Tileset").AddComponent<MapGeneratorScript>();
		Transform floor = new GameObject("Floor").transform, wall = new GameObject("Wall").transform;

		// One mismatching entry out of three is enough to make the check false.
		Assert.False(generator.tileCheck(new UnityScript.Lang.Array(floor, floor, wall), new UnityScript.Lang.Array(floor)));
		Assert.True(generator.tileCheck(new UnityScript.Lang.Array(floor, floor, floor), new UnityScript.Lang.Array(floor)));
	}

	[Theory]
	[InlineData(2, 30, 30)]
	[InlineData(10, 40, 25)]
	public void WallsAndCornersCloseTheRoomsAndTouchingRoomsAreMerged(int seed, int width, int height)
	{
		Play.Scene(seed, 2, () =>
		{
			MapGeneratorScript generator = GameObject.Find("Boot").GetComponent<_tileset_list>().tilesets[0].GetComponent<MapGeneratorScript>();
			(generator.mapWidth, generator.mapHeight) = (width, height);
		});
		ILookup<(int, int), Transform> tiles = Play.Tiles();
		// A cell with no level tile reads as Ceiling, and so does a cell outside the grid.
		Func<int, int, string> kind = (x, z) => tiles.Contains((x, z)) ? Play.Kind(tiles[(x, z)].Single()) : "Ceiling";
		int[] dx = { 1, 0, -1, 0 }, dz = { 0, 1, 0, -1 };
		// Offsets run east, north, west, south, so indexes i and i+1 are perpendicular sides; i=3
		// pairs south with east through the %4.
		Func<int, int, Func<string, bool>, bool> twoAdjacentSides = (x, z, match) =>
			Enumerable.Range(0, 4).Any(i => match(kind(x + dx[i], z + dz[i])) && match(kind(x + dx[(i + 1) % 4], z + dz[(i + 1) % 4])));

		// Each cell of the grid holds one level tile or one ceiling tile.
		(int, int)[] ceiling = GameObject.Find("Enviroment").transform.Cast<Transform>().Select(t => ((int)t.position.x, (int)t.position.z)).ToArray();
		Assert.All(tiles, cell => Assert.Single(cell));
		// Every cell is counted once: for 30 by 30, level tiles plus distinct ceiling cells must
		// come to 900.
		Assert.Equal(width * height, tiles.Count + ceiling.Distinct().Count());
		Assert.DoesNotContain(ceiling, tiles.Contains);
		Assert.Contains(tiles, cell => Play.Kind(cell.Single()) == "Inward corner");
		foreach (IGrouping<(int x, int z), Transform> cell in tiles)
		{
			(int x, int z) = cell.Key;
			Transform tile = cell.Single();
			if (Play.Kind(tile) == "Floor")
			{
				// A floor cell must have x from 2 to width-1 and z from 2 to height-2, with no
				// ceiling on any of its four sides.
				Assert.True(x > 1 && x < width && z > 1 && z < height - 1);
				Assert.All(Enumerable.Range(0, 4), i => Assert.NotEqual("Ceiling", kind(x + dx[i], z + dz[i])));
				// Any two floor tiles in the eight-cell neighbourhood must belong to the same
				// room, which shows that touching rooms were merged.
				foreach ((int, int) near in tiles.Select(c => c.Key).Where(c => Math.Abs(c.Item1 - x) <= 1 && Math.Abs(c.Item2 - z) <= 1))
				{
					Transform other = tiles[near].Single();
					if (Play.Kind(other) == "Floor") Assert.Equal(tile.parent.parent, other.parent.parent);
				}
			}
			// An inward corner needs floor or hatch on two perpendicular sides, and an outward
			// corner needs walls on two.
			if (Play.Kind(tile) == "Inward corner") Assert.True(twoAdjacentSides(x, z, k => k == "Floor" || k == "Hatch"));
			if (Play.Kind(tile) == "Outward corner") Assert.True(twoAdjacentSides(x, z, k => k == "Wall"));
		}
	}
}
