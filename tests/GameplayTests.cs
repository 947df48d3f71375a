/*
 * Checks teleporting, key locks and key pickup in scenes built by Play.Scene with seed 9. Each
 * test can change the teleporter prefab in the setUp callback, which runs after the scene is built
 * and before it is run. The test then moves Player1 by setting its position and steps the engine.
 * The helpers find pads by object name and treat a pad's grandparent as its room. Results are read
 * from renderer states, material names and the key components added to the player.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Teleport, key locks and key pickup through the stand-in's triggers: Player1 moves by having its
// position set, as a controller would.
public class GameplayTests
{
	// Sets the chance on the teleporter prefab and returns its script.
	private static teleporterControllerScript KeysRequired(int chance)
	{
		// The chance is written on the prefab referenced by the constructor, so it must be set in
		// setUp, before the scene runs.
		Transform pad = GameObject.Find("Game Manager").GetComponent<teleporterConstructorScript>().teleporter;
		teleporterControllerScript script = pad.gameObject.GetComponent<teleporterControllerScript>();
		script.keyRequiredChance = chance;
		return script;
	}

	private static Transform Pad(string name) { return GameObject.Find(name).transform; }

	/// <summary>
	/// Pads, keys and tiles count as being in the same room when they share this grandparent.
	/// </summary>
	private static GameObject Room(Transform pad) { return pad.parent.parent.gameObject; }

	private static Color FloorColour(GameObject room)
	{
		// First throws if the room has no renderer on the Floor layer.
		return room.GetComponentsInChildren<Renderer>().First(r => r.gameObject.layer == LayerMask.NameToLayer("Floor")).sharedMaterial.color;
	}

	private static Material Beam(Transform pad) { return pad.gameObject.GetComponent<teleporterControllerScript>().beam.renderer.sharedMaterial; }

	/// <summary>
	/// The colour is the name of the material on the pad's base; the tests build the names
	/// "&lt;colour&gt; access key" and "&lt;colour&gt; key" from it.
	/// </summary>
	private static string KeyColour(Transform pad) { return pad.gameObject.GetComponent<teleporterControllerScript>().@base.renderer.sharedMaterial.name; }

	[Fact]
	public void Player1OnAnUnlockedPadIsSentToItsTarget()
	{
		// A chance of 0 makes the pad need no key.
		Play.Scene(9, 2, () => KeysRequired(0));
		Transform player = GameObject.Find("Player1").transform, source = Pad("Teleporter 0 to 1"), target = Pad("Teleporter 1 to 0");
		Vector3 spawn = player.position;
		Color targetColour = FloorColour(Room(target));
		// A crate with a collider left on the pad stays put, so the pad teleports only the player.
		GameObject crate = new GameObject("Crate");
		crate.AddComponent<Collider>();
		crate.transform.position = source.position;
		Engine.Run(0.1f);
		Assert.Equal(source.position, crate.transform.position);

		player.position = source.position;
		// A single frame is enough for the teleport to happen.
		Engine.Run(Engine.deltaTime);

		Assert.Equal(target.position, player.position);
		Assert.All(Room(target).GetComponentsInChildren<Renderer>(), r => Assert.True(r.enabled));
		// Arriving changes the colour of the target room's floor.
		Assert.NotEqual(targetColour, FloorColour(Room(target)));
		Assert.All(Room(source).GetComponentsInChildren<Renderer>(), r => Assert.False(r.enabled));
		// The target pad's beam shows the Disabled material right after arrival and Active again
		// after 21 seconds. The player, moved back to spawn in the meantime, is not pulled
		// anywhere.
		Assert.Equal("Disabled", Beam(target).name);
		Engine.Run(1);
		player.position = spawn;
		Engine.Run(20);
		Assert.Equal("Active", Beam(target).name);
		Assert.Equal(spawn, player.position);
	}

	[Fact]
	public void APadThatRequiresAKeyHoldsPlayersWithoutIt()
	{
		// A chance of 100 makes the pad ask for a key.
		Play.Scene(9, 2, () => KeysRequired(100));
		Transform player = GameObject.Find("Player1").transform, pad = Pad("Teleporter 0 to 1");
		string colour = KeyColour(pad);
		// Single requires exactly one settings material with the key's colour name.
		Material material = GameObject.Find("Game Manager").GetComponent<gameSettingsScript>().materials.Single(m => m.name == colour);

		Transform key = Room(pad).transform.Cast<Transform>().First(t => t.name == colour + " access key");
		AccessKeyScript keyScript = key.gameObject.GetComponent<AccessKeyScript>();
		Assert.All(keyScript.keysCubes, cube => Assert.Same(material, cube.renderer.sharedMaterial));
		Assert.Equal(material.color, keyScript.keyLight.color);
		// The key must stand on exactly one untagged floor tile in the pad's own room.
		Transform tile = Play.Tiles()[((int)key.position.x, (int)key.position.z)].Single();
		Assert.Equal(LayerMask.NameToLayer("Floor"), tile.gameObject.layer);
		Assert.Equal("Untagged", tile.tag);
		Assert.Equal(Room(pad), Room(tile));

		// Gives the player a key of another colour; for example, with colour Red this adds "Green
		// key". The pad still holds the player.
		player.gameObject.AddComponent(new[] { "Red", "Green", "Blue" }.First(c => c != colour) + " key");
		player.position = pad.position;
		Engine.Run(0.1f);
		Assert.Equal(pad.position, player.position);

		// This pad's key found no free floor to stand on, so the pad asks for none.
		player.position = Pad("Teleporter 1 to 2").position;
		Engine.Run(Engine.deltaTime);
		Assert.Equal(Pad("Teleporter 2 to 1").position, player.position);
	}

	[Fact]
	public void Player1TakesTheKeyAndSpendsItOnThePad()
	{
		// The key prefab's materials are set in the Inspector, as the game settings hold them.
		Play.Scene(9, 2, () =>
		{
			// The key prefab is reached through the teleporter prefab's keyPrefab field.
			AccessKeyScript key = KeysRequired(100).keyPrefab.gameObject.GetComponent<AccessKeyScript>();
			key.materials = GameObject.Find("Game Manager").GetComponent<gameSettingsScript>().materials;
		});
		Transform player = GameObject.Find("Player1").transform, pad = Pad("Teleporter 0 to 1");
		string colour = KeyColour(pad);
		GameObject key = Room(pad).transform.Cast<Transform>().First(t => t.name == colour + " access key").gameObject;

		player.position = key.transform.position;
		Engine.Run(Engine.deltaTime);
		Assert.True(player.gameObject.GetComponent(colour + " key"));
		// Picking the key up destroys it, and Unity's bool conversion of a destroyed object gives
		// false.
		Assert.False(key);

		player.position = pad.position;
		Engine.Run(Engine.deltaTime);
		Assert.Equal(Pad("Teleporter 1 to 0").position, player.position);
		// Passing through the pad removes the spent key component.
		Assert.Null(player.gameObject.GetComponent(colour + " key"));
	}

	[Fact]
	public void UpdateCameraPositionCentresTheCameraOverTheMap()
	{
		Play.Scene(9);

		GameObject.Find("Tileset(Clone)").GetComponent<MapGeneratorScript>().updateCameraPosition();

		// These expected values hold for the map that seed 9 builds.
		Assert.Equal(new Vector3(14.5f, 2, 14.5f), Camera.main.transform.position);
		Assert.Equal(15, Camera.main.orthographicSize);
	}
}
