/*
 * Each test starts by calling Play.Scene with a seed and then inspects the static Engine scene
 * that results, so tests share that state and their layouts depend on the seed. They check four
 * things: that booting builds a map of rooms holding areas of tiles, with one spawn point, one
 * hatch and ceiling tiles at height 2.5; that Player1 stands one unit above a floor tile, with the
 * camera over it and its room shown and recoloured; that teleporters join neighbouring rooms
 * ordered by area count; and that the constructor's trigger flag builds the same links.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The start, through the example's scene: boot to level, spawn and the teleporter network.
public class GameStartTests
{
	[Fact]
	public void BootBuildsTheLevelFromTheTileset()
	{
		Play.Scene(9);

		Transform map = GameObject.Find("Map").transform;
		Assert.True(map.childCount > 1);
		foreach (Transform room in map)
		{
			Assert.StartsWith("Room ", room.name);
			Transform[] areas = room.Cast<Transform>().Where(c => c.name.StartsWith("Area ")).ToArray();
			Assert.NotEmpty(areas);
			Assert.All(areas, area => Assert.True(area.childCount > 0));
		}
		Transform[] tiles = Play.Below("Map");
		Assert.Single(tiles, t => t.name == "spawnPoint");
		Assert.Single(tiles, t => t.name.Contains("Hatch(Clone)"));
		Transform ceiling = GameObject.Find("Enviroment").transform;
		Assert.True(ceiling.childCount > 0);
		foreach (Transform tile in ceiling)
		{
			// The text after the last ", " in the name is split on commas; for example, a name
			// ending ", 4,7" expects (4, 2.5, 7).
			string[] cell = tile.name.Split(", ").Last().Split(',');
			Assert.Equal(new Vector3(float.Parse(cell[0]), 2.5f, float.Parse(cell[1])), tile.position);
		}
	}

	[Fact]
	public void SpawnPutsPlayer1OverAFreeFloorInItsShownRecolouredRoom()
	{
		string log = Play.Scene(9);

		Assert.Contains("Audio event: MX/Main_Loop", log);
		Transform player = GameObject.Find("Player1").transform;
		// Single requires exactly one tile to sit exactly one unit below the player, compared as
		// exact floats.
		Transform floor = Play.Tiles().SelectMany(cell => cell).Single(t => (t.position + new Vector3(0, 1, 0)).Equals(player.position));
		Assert.Equal("Floor", Play.Kind(floor));
		Assert.Equal("Untagged", floor.tag);
		Vector3 camera = Camera.main.transform.position;
		Assert.Equal((player.position.x, player.position.z), (camera.x, camera.z));

		// Each tile sits under an area, which sits under its room.
		GameObject room = floor.parent.parent.gameObject;
		Assert.All(room.GetComponentsInChildren<Renderer>(), r => Assert.True(r.enabled));
		Renderer[] floors = room.GetComponentsInChildren<Renderer>().Where(r => r.gameObject.layer == LayerMask.NameToLayer("Floor")).ToArray();
		// Each floor renderer got its own material copy from Renderer.material, so there are as
		// many distinct materials as floors.
		Assert.Equal(floors.Length, floors.Select(r => r.sharedMaterial).Distinct().Count());
		// Single throws unless every floor shares one colour, and that colour's alpha is 1.
		Assert.Equal(1, floors.Select(r => r.sharedMaterial.color).Distinct().Single().a);
		foreach (Transform other in GameObject.Find("Map").transform)
		{
			if (other.gameObject != room && other.gameObject.GetComponentsInChildren<teleporterControllerScript>().Length > 0)
			{
				Assert.All(other.gameObject.GetComponentsInChildren<Renderer>(), r => Assert.False(r.enabled));
			}
		}
	}

	[Fact]
	public void TeleportersLinkTheRoomsFewestAreasFirst()
	{
		Play.Scene(9);

		Transform[] rooms = GameObject.Find("Map").transform.Cast<Transform>().OrderBy(r => r.name).ToArray();
		Assert.Equal(Enumerable.Range(0, rooms.Length).Select(i => "Room " + i), rooms.Select(r => r.name));
		int[] areas = rooms.Select(r => r.Cast<Transform>().Count(c => c.name.StartsWith("Area "))).ToArray();
		// Area counts never decrease from room 0 upwards.
		Assert.Equal(areas.OrderBy(n => n), areas);
		for (int i = 0; i < rooms.Length; i++)
		{
			Transform[] inRoom = rooms[i].gameObject.GetComponentsInChildren<Transform>();
			foreach (string link in new[] { "Teleporter " + i + " to " + (i + 1), "Teleporter " + i + " to " + (i - 1) })
			{
				Transform pad = inRoom.SingleOrDefault(t => t.name == link);
				// The end rooms have only one neighbour; with three rooms, room 0 has only "0 to
				// 1" and room 2 has only "2 to 1".
				if (link.EndsWith(" -1") || link.EndsWith(" " + rooms.Length))
				{
					Assert.Null(pad);
					continue;
				}
				Assert.Equal("Teleporter", pad.tag);
				// The tile under a pad, sharing its parent and position, is tagged Occupied.
				Assert.Equal("Occupied", pad.parent.Cast<Transform>().Single(t => t != pad && t.position.Equals(pad.position)).tag);
			}
			// Room i holds i spawners, so room 0 holds none.
			Assert.Equal(i, inRoom.Count(t => t.name == "Nest(Clone)"));
		}

		// Seed 70 passes over a pair whose next sub-room has too few free tiles, and goes on to the last.
		Play.Scene(70);
		int last = GameObject.Find("Map").transform.childCount - 1;
		Assert.NotNull(GameObject.Find("Teleporter " + (last - 1) + " to " + last));
		// A sub-room with no free tile picked for a spawner (5) or in the last pair (46, 31), and a
		// level of one room (162): the build goes on.
		foreach (int seed in new[] { 5, 46, 31, 162 }) Assert.DoesNotContain("Error", Play.Scene(seed));
	}

	[Fact]
	public void TheTriggerFlagRunsTheSameBuild()
	{
		Play.Scene(9, 0.1f);
		teleporterConstructorScript constructor = GameObject.Find("Game Manager").GetComponent<teleporterConstructorScript>();
		// After the 0.1 s run, no link exists yet.
		Assert.Null(GameObject.Find("Teleporter 0 to 1"));

		constructor.trigger = true;
		Engine.Run(Engine.deltaTime);

		// One frame is enough for the build to run and clear the flag.
		Assert.False(constructor.trigger);
		Assert.Equal("Room 0", GameObject.Find("Teleporter 0 to 1").transform.parent.parent.name);
		Assert.Equal("Room 1", GameObject.Find("Teleporter 1 to 0").transform.parent.parent.name);
	}
}
