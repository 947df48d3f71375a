/*
 * Starts the main music loop in Start and, through the spawnPlayers coroutine, drops one player
 * onto a random free floor tile of Room 0. The coroutine picks a random child area of Room 0 and
 * collects its tiles that sit on the Floor layer and are tagged neither Occupied nor Teleporter.
 * It instantiates playerObject above one of them as Player1. After short waits it has the tile's
 * room recolour and show itself, has the Game Manager order rooms by size, and finally points the
 * Main Camera at its target.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class WorldSpawnScript : UnityEngine.MonoBehaviour
{
	public UnityEngine.Transform playerObject;
	public float spawnElevation;
	public WorldSpawnScript()
	{
		// Height in world units added to the tile's y, e.g. a tile at y 0 spawns the player at y
		// 1.
		spawnElevation = 1;
	}
	public virtual void Start()
	{
		UnityEngine.GameObject audioMediator = UnityEngine.GameObject.Find("Audio Mediator");
		audioMediator.SendMessage("triggerAudioEvent", "MX/Main_Loop");
	}
	public virtual IEnumerator spawnPlayers()
	{
		UnityEngine.GameObject startRoom = UnityEngine.GameObject.Find("Room 0");
		UnityEngine.Transform randomArea = startRoom.transform.GetChild(UnityEngine.Random.Range(0, startRoom.transform.childCount));

		UnityScript.Lang.Array floorTiles = new UnityScript.Lang.Array();
		IEnumerator tileEnumerator = UnityRuntimeServices.GetEnumerator(randomArea);
		while (tileEnumerator.MoveNext())
		{
			object current = tileEnumerator.Current;
			if (!(current is UnityEngine.Transform))
			{
				current = RuntimeServices.Coerce(current, typeof(UnityEngine.Transform));
			}
			UnityEngine.Transform tile = (UnityEngine.Transform)current;
			bool isFreeFloor = tile.tag != "Occupied"
				&& tile.tag != "Teleporter"
				&& tile.gameObject.layer == UnityEngine.LayerMask.NameToLayer("Floor");
			if (isFreeFloor)
			{
				floorTiles.Push(tile);
				UnityRuntimeServices.Update(tileEnumerator, tile);
			}
		}

		// Integer Random.Range excludes its upper bound, so any index from 0 to length minus one
		// can be chosen.
		object picked = floorTiles[UnityEngine.Random.Range(0, floorTiles.length)];
		if (!(picked is UnityEngine.Transform))
		{
			picked = RuntimeServices.Coerce(picked, typeof(UnityEngine.Transform));
		}
		UnityEngine.Transform randomTile = (UnityEngine.Transform)picked;
		UnityEngine.GameObject spawnPoint = randomTile.gameObject;

		if (spawnPoint)
		{
			UnityEngine.Vector3 tilePosition = spawnPoint.transform.position;
			UnityEngine.Vector3 newSpawnPoint = new UnityEngine.Vector3(tilePosition.x, tilePosition.y + spawnElevation, tilePosition.z);
			UnityEngine.Transform playerInstance = (UnityEngine.Transform)UnityEngine.Object.Instantiate(playerObject, newSpawnPoint, playerObject.transform.rotation);
			playerInstance.name = "Player1";
			yield return new UnityEngine.WaitForSeconds(0.6f);

			// SendMessageUpwards reaches the tile and each of its ancestors, so the room holding
			// the tile can handle changeRoomColour here and showRoom later.
			spawnPoint.SendMessageUpwards("changeRoomColour");
			UnityEngine.GameObject gameManager = UnityEngine.GameObject.Find("Game Manager");
			gameManager.SendMessage("orderRoomsBySize");
			yield return new UnityEngine.WaitForSeconds(0.1f);

			spawnPoint.SendMessageUpwards("showRoom");
		}
		else
		{
			UnityEngine.Debug.LogError("No spawnPoint GameObject found");
		}

		UnityEngine.GameObject mainCamera = UnityEngine.GameObject.Find("Main Camera");
		if (mainCamera)
		{
			mainCamera.SendMessage("setTarget");
		}
		else
		{
			UnityEngine.Debug.LogError("No mainCamera found");
		}
		setExit();
	}
	public virtual void setExit()
	{
	}
}
