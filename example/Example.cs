// The start: plays Unity's part. It builds the objects that the game's scene and prefabs would hold,
// with their Inspector values, runs about 2 simulated seconds and prints what the main camera sees.
using System;
using UnityEngine;

public static class Example
{
	public static void Main(string[] args)
	{
		// The seed comes from the first argument, or is 7 when there is none; the stub Random
		// rebuilds its generator from it, so the same seed gives the same level.
		UnityEngine.Random.seed = args.Length > 0 ? int.Parse(args[0]) : 7;
		BuildScene();
		// Two seconds at 0.02 s a frame is 100 frames.
		Engine.Run(2);
		Console.Write(Engine.Screen());
	}

	public static void BuildScene()
	{
		// Clears any earlier scene, so that a second call builds on an empty one.
		Engine.Reset();
		// User layers are numbered from 8, so Player is 8, Floor 9, Room 10 and Area 11.
		LayerMask.userLayers = new[] { "Player", "Floor", "Room", "Area" };

		GameObject key = new GameObject("Access key");
		Box(key, true);
		AccessKeyScript keyScript = key.AddComponent<AccessKeyScript>();
		keyScript.keysCubes = new[] { Child(key, Drawn("Cube", "Key"), 0.3f), Child(key, Drawn("Cube", "Key"), 0.6f) };
		keyScript.keyLight = key.AddComponent<Light>();
		keyScript.materials = new Material[0];

		GameObject teleporter = new GameObject("Teleporter");
		Box(teleporter, true);
		teleporterControllerScript pad = teleporter.AddComponent<teleporterControllerScript>();
		pad.@base = Child(teleporter, Drawn("Base", "Teleporter"), 0.1f);
		pad.beam = Child(teleporter, Drawn("Beam", "Active"), 0.5f);
		// The active material is the beam's own material object, not a copy.
		pad.activeMaterial = pad.beam.renderer.sharedMaterial;
		pad.disabledMaterial = new Material { name = "Disabled" };
		// The key becomes a prefab only after its cubes are attached, so KeepOut's walk takes them
		// out of the scene along with it.
		pad.keyPrefab = Prefab(key).transform;
		pad.telePlayerCount = 1;

		GameObject tileset = new GameObject("Tileset");
		MapGeneratorScript generator = tileset.AddComponent<MapGeneratorScript>();
		generator.mapWidth = generator.mapHeight = 30;
		generator.roomQuantity = 6;
		generator.roomMinSize = 4;
		generator.roomMaxSize = 8;
		generator.tileSpacing = 1;
		generator.startObject = Tile("Start");
		generator.exitObject = Tile("Hatch");
		generator.wallTile = Tile("Wall");
		generator.inwardCornerTile = Tile("Inward corner");
		generator.outwardCornerTile = Tile("Outward corner");
		generator.endWallTile = Tile("End wall");
		generator.outwardEndWallTile = Tile("Ledge");
		generator.emptyTile = Tile("Void");
		generator.floorTile = Tile("Floor");
		// Floor tiles carry layer 9, which is how RoomControllerScript.changeRoomColour picks them
		// out of a room.
		generator.floorTile.gameObject.layer = LayerMask.NameToLayer("Floor");
		generator.ceilingTile = Tile("Ceiling");
		generator.fillinTile = Tile("Mortar");
		generator.teleporter = Prefab(teleporter).transform;

		GameObject boot = new GameObject("Boot");
		boot.AddComponent<_bootConstructor>();
		boot.AddComponent<_tileset_list>().tilesets = new[] { Prefab(tileset) };

		GameObject gameManager = new GameObject("Game Manager");
		gameSettingsScript settings = gameManager.AddComponent<gameSettingsScript>();
		settings.materials = new[] { Colour("Red", 1, 0, 0), Colour("Green", 0, 1, 0), Colour("Blue", 0, 0, 1) };
		settings.playerNumber = 1;
		teleporterConstructorScript constructor = gameManager.AddComponent<teleporterConstructorScript>();
		constructor.teleporter = teleporter.transform;
		constructor.enemySpawner = Tile("Nest");

		GameObject player = Drawn("Player", "Player");
		player.layer = LayerMask.NameToLayer("Player");
		// The player's box is solid; a pair of boxes raises trigger events only when at least one
		// is a trigger, as the key and teleporter boxes are.
		Box(player, false);
		new GameObject("WorldSpawn").AddComponent<WorldSpawnScript>().playerObject = Prefab(player).transform;

		new GameObject("Audio Mediator").AddComponent<AudioMediator>();

		// The MainCamera tag is what Camera.main looks for; size 10 makes the printed screen 21 by
		// 21 characters centred on the camera's x and z.
		GameObject mainCamera = new GameObject("Main Camera") { tag = "MainCamera" };
		mainCamera.transform.position = new Vector3(15, 10, 15);
		mainCamera.AddComponent<Camera>().orthographicSize = 10;
		mainCamera.AddComponent<CameraFollowScript>();

		// Tests look this object up by this exact name.
		new GameObject("Enviroment");
	}

	// An object drawn with a material of that name: missing art is a blank placeholder.
	private static GameObject Drawn(string name, string material)
	{
		GameObject drawn = new GameObject(name);
		drawn.AddComponent<Renderer>().sharedMaterial = new Material { name = material };
		return drawn;
	}

	private static Transform Tile(string material)
	{
		// The object's name and material are the same, so a wall tile prints as W.
		return Prefab(Drawn(material, material)).transform;
	}

	private static GameObject Prefab(GameObject prefab)
	{
		Engine.KeepOut(prefab);
		return prefab;
	}

	private static Transform Child(GameObject parent, GameObject child, float height)
	{
		// The position is set before parenting, and setting the parent keeps the world position,
		// so the height is an offset above the parent's position.
		child.transform.position = new Vector3(0, height, 0);
		child.transform.parent = parent.transform;
		return child.transform;
	}

	private static void Box(GameObject owner, bool isTrigger)
	{
		Collider box = owner.AddComponent<Collider>();
		box.isTrigger = isTrigger;
		// Two boxes overlap when, on every axis, twice their distance apart is less than the sum
		// of their sizes.
		box.size = new Vector3(1, 2, 1);
	}

	private static Material Colour(string name, float r, float g, float b)
	{
		return new Material { name = name, color = new Color(r, g, b) };
	}
}
