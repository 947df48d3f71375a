/*
 * Orders the child rooms of the scene object named Map by how many sub-rooms each holds, renames
 * them Room 0, Room 1 and so on from fewest to most, then links each room to the next with a pair
 * of teleporters and places enemy spawners. Work starts when trigger is set: Update clears it and
 * calls orderRoomsBySize, which fills orderedRooms through repeated getLargestRoom calls before
 * placeLinearTeleporters and addEnemySpawners read it. A free tile is a Floor-layer tile not
 * tagged Occupied or Teleporter, so the tags set while placing teleporters keep spawners off those
 * tiles.
 */
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class teleporterConstructorScript : MonoBehaviour
{
	/// <summary>
	/// A one-shot request: Update runs the whole build once and clears it.
	/// </summary>
	public bool trigger;

	/// <summary>
	/// Prefab copied twice per linked room pair; each copy must accept a setTarget message.
	/// </summary>
	public Transform teleporter;

	public Transform enemySpawner;

	/// <summary>
	/// Reversed after filling, so index 0 holds the room with fewest sub-rooms and the index is the
	/// room number.
	/// </summary>
	private UnityScript.Lang.Array orderedRooms;

	/// <summary>
	/// Rooms not yet moved into orderedRooms; getLargestRoom removes one per call.
	/// </summary>
	private UnityScript.Lang.Array unorderedRooms;

	private Transform previousLinearTele;

	public teleporterConstructorScript() { orderedRooms = new UnityScript.Lang.Array();unorderedRooms = new UnityScript.Lang.Array(); }

	

	public virtual void Update()
	{
		if (this.trigger)
		{
			this.trigger = false;
			this.orderRoomsBySize();
		}
	}

	public virtual void orderRoomsBySize()
	{
		Transform room;

		GameObject map = GameObject.Find("Map");
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(map.transform);
		while (enumerator.MoveNext())
		{
			room = enumerator.Current as Transform;
			this.unorderedRooms.Push(room);
			UnityRuntimeServices.Update(enumerator, room);
		}
		// Each call moves one room across, so this loops once per room. Example: rooms with 3, 5
		// and 2 sub-rooms come out as 5, 3, 2, and the reverse gives 2, 3, 5.
		while (this.unorderedRooms.length > 0)
		{
			this.getLargestRoom(this.unorderedRooms);
		}
		this.orderedRooms.Reverse();

		int roomNumber = 0;

		Transform orderedRoom;
		enumerator = UnityRuntimeServices.GetEnumerator(this.orderedRooms);
		while (enumerator.MoveNext())
		{
			orderedRoom = enumerator.Current as Transform;
			orderedRoom.name = RuntimeServices.op_Addition("Room ", roomNumber);
			UnityRuntimeServices.Update(enumerator, orderedRoom);
			roomNumber++;
		}
		// Teleporters go first so their tiles are tagged Occupied before spawners look for free
		// tiles.
		this.placeLinearTeleporters(0);
		this.addEnemySpawners();
	}

	public virtual void getLargestRoom(UnityScript.Lang.Array rooms)
	{
		// Starting below zero means a room with no children can still be picked; the strict
		// comparison keeps the first of rooms with equal counts.
		int maxChildren = -1;
		Transform largestRoom = null;
		Transform room;
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(rooms);
		while (enumerator.MoveNext())
		{
			room = enumerator.Current as Transform;
			if (room.childCount > maxChildren)
			{
				maxChildren = room.childCount;
				UnityRuntimeServices.Update(enumerator, room);
				largestRoom = room;
			}
		}
		// Pushing and removing here is what lets the loop in orderRoomsBySize end.
		this.orderedRooms.Push(largestRoom);
		this.unorderedRooms.Remove(largestRoom);
	}

	public virtual void addEnemySpawners()
	{
		// Room i gets i spawners, so room 0 gets none; with 4 rooms that is 0+1+2+3 = 6 spawners. A
		// picked sub-room with no free tile gets no spawner.
		for (int i = 0; i < this.orderedRooms.length; i++)
		{
			for (int j = 0; j < i; j++)
			{
				Transform room = this.orderedRooms[i] as Transform;
				// Int Random.Range excludes its maximum, so any index from 0 to childCount-1 can
				// come up; a fresh sub-room is drawn for every spawner.
				Transform subRoom = room.GetChild(Random.Range(0, room.childCount));
				UnityScript.Lang.Array freeTiles = new UnityScript.Lang.Array();
				Transform tile;
				IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(subRoom);
				while (enumerator.MoveNext())
				{
					tile = enumerator.Current as Transform;
					// Teleporters parented to the sub-room are children too; their Teleporter tag
					// keeps them out.
					if (tile.tag != "Occupied" && tile.tag != "Teleporter" && tile.gameObject.layer == LayerMask.NameToLayer("Floor"))
					{
						freeTiles.Push(tile);
						UnityRuntimeServices.Update(enumerator, tile);
					}
				}
				if (freeTiles.length == 0)
				{
					continue;
				}
				Transform spawnTile = freeTiles[Random.Range(0, freeTiles.length)] as Transform;
				Transform spawner = (Transform)Instantiate(enemySpawner, spawnTile.position, spawnTile.rotation);
				// The chosen tile keeps its tag, so a later spawner may pick it again.
				spawner.parent = subRoom;
			}
		}
	}

	public virtual void placeLinearTeleporters(int roomIndex)
	{
		// Each call links roomIndex to roomIndex+1, so with 4 rooms only the calls for 0, 1 and 2
		// place anything.
		if (roomIndex < this.orderedRooms.length - 1)
		{
			Transform room = this.orderedRooms[roomIndex] as Transform;
			Transform subRoom = room.GetChild(Random.Range(0, room.childCount));
			UnityScript.Lang.Array freeTiles = new UnityScript.Lang.Array();
			Transform tile;
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(subRoom);
			while (enumerator.MoveNext())
			{
				tile = enumerator.Current as Transform;
				if (tile.tag != "Occupied" && tile.tag != "Teleporter" && tile.gameObject.layer == LayerMask.NameToLayer("Floor"))
				{
					freeTiles.Push(tile);
					UnityRuntimeServices.Update(enumerator, tile);
				}
			}
			// When the picked sub-room here or in the next room has fewer than 5 free tiles, the pair
			// is left unlinked and linking goes on from the next room; the last pair of rooms is left
			// unlinked only when a picked sub-room has no free tile.
			if (freeTiles.length < 5 && roomIndex < this.orderedRooms.length - 2 || freeTiles.length == 0)
			{
				this.placeLinearTeleporters(roomIndex + 1);
			}
			else
			{
				// The start tile is chosen before the next room is checked; if that room fails,
				// nothing is placed for this pair.
				Transform startTile = freeTiles[Random.Range(0, freeTiles.length)] as Transform;
				Transform nextRoom = this.orderedRooms[roomIndex + 1] as Transform;
				Transform nextSubRoom = nextRoom.GetChild(Random.Range(0, nextRoom.childCount));
				UnityScript.Lang.Array nextFreeTiles = new UnityScript.Lang.Array();
				Transform nextTile;
				enumerator = UnityRuntimeServices.GetEnumerator(nextSubRoom);
				while (enumerator.MoveNext())
				{
					nextTile = enumerator.Current as Transform;
					if (nextTile.tag != "Occupied" && nextTile.tag != "Teleporter" && nextTile.gameObject.layer == LayerMask.NameToLayer("Floor"))
					{
						nextFreeTiles.Push(nextTile);
						UnityRuntimeServices.Update(enumerator, nextTile);
					}
				}
				if (nextFreeTiles.length < 5 && roomIndex < this.orderedRooms.length - 2 || nextFreeTiles.length == 0)
				{
					this.placeLinearTeleporters(roomIndex + 1);
				}
				else
				{
					Transform endTile = nextFreeTiles[Random.Range(0, nextFreeTiles.length)] as Transform;
					Transform startTeleporter = (Transform)Instantiate(this.teleporter, startTile.position, startTile.rotation);
					// For roomIndex 2 this gives "Teleporter 2 to 3", and its partner is named
					// "Teleporter 3 to 2".
					startTeleporter.name = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Teleporter ", roomIndex), " to "), roomIndex + 1);
					startTeleporter.parent = subRoom;
					startTeleporter.tag = "Teleporter";
					Transform endTeleporter = (Transform)Instantiate(this.teleporter, endTile.position, endTile.rotation);
					endTeleporter.name = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Teleporter ", roomIndex + 1), " to "), roomIndex);
					endTeleporter.parent = nextSubRoom;
					endTeleporter.tag = "Teleporter";
					// Each copy is given the other as target, so travel works both ways.
					startTeleporter.SendMessage("setTarget", endTeleporter);
					endTeleporter.SendMessage("setTarget", startTeleporter);
					// Marking both tiles keeps the next call, which searches room roomIndex+1
					// again, and addEnemySpawners off them.
					startTile.tag = "Occupied";
					endTile.tag = "Occupied";
					this.placeLinearTeleporters(roomIndex + 1);
				}
			}
		}
	}

	/// <summary>
	/// Empty; the build runs only from Update.
	/// </summary>
	public virtual void Main()
	{
	}
}
