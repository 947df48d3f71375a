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

		Assert.False(generator.tileCheck(new UnityScript.Lang.Array(floor, floor, wall), new UnityScript.Lang.Array(floor)));
		Assert.True(generator.tileCheck(new UnityScript.Lang.Array(floor, floor, floor), new UnityScript.Lang.Array(floor)));
	}
}
