/*
 * Builds a tile-grid dungeon level and instantiates it in the scene. The grid lives in map as one
 * small object array per cell, and generation is a strict chain in which each method ends by
 * calling the next: buildMap, createRooms, unifyRooms, the wall, corner, end-wall, gap and cleanup
 * passes, fillCeiling, setStart, setExit, constructMapModel, renderModel, renderFiller and finally
 * triggerWorldSpawn. Each pass reads what earlier passes wrote into the shared cells, so the order
 * matters: walls are found from floors, corners from walls and end walls from corners.
 * constructMapModel groups the finished cells into rooms and areas, and the render methods turn
 * that grouping into a GameObject hierarchy. createLinks, findConnections, joinRooms, fillEmpty,
 * createTile(Tile) and createPoint sit outside that chain.
 */
using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class MapGeneratorScript : MonoBehaviour {

	public int							mapWidth;
	public int							mapHeight;
	/// <summary>
	/// Each entry is a 12-slot cell: [0] and [1] are x+1 and y+1, [2] the prefab to place (null
	/// while undecided), [3] its y rotation in degrees, [4] the cell's own index as written by
	/// createRooms, [5] the room id, [7] a fill-in rotation and [8] the area id. Cells are pushed
	/// column by column, so index = x * mapHeight + y, ±1 steps along y and ±mapHeight steps to the
	/// neighbouring column.
	/// </summary>
	private UnityScript.Lang.Array		map = new UnityScript.Lang.Array();
	private UnityScript.Lang.Array		floors = new UnityScript.Lang.Array();
	private UnityScript.Lang.Array		walls = new UnityScript.Lang.Array();
	private UnityScript.Lang.Array		items = new UnityScript.Lang.Array();
	private UnityScript.Lang.Array		rooms = new UnityScript.Lang.Array();
	private UnityScript.Lang.Array		unlinkedRooms = new UnityScript.Lang.Array();
	private UnityScript.Lang.Array		linkedRooms = new UnityScript.Lang.Array();
	/// <summary>
	/// Filled by constructMapModel: each entry is a room [roomAreas], each element of roomAreas is
	/// an area [cells], and the innermost list holds map cells, so readers unwrap with room[0] and
	/// then area[0].
	/// </summary>
	private UnityScript.Lang.Array		mapObjectModel = new UnityScript.Lang.Array();
	/// <summary>
	/// Distinct room ids ([5]) and area ids ([8]) gathered by constructMapModel.
	/// </summary>
	private System.Collections.ArrayList	roomIdStack = new System.Collections.ArrayList();
	private System.Collections.ArrayList	areaIdStack = new System.Collections.ArrayList();
	
	public int							roomQuantity;
	/// <summary>
	/// UnityEngine.Random.Range with ints excludes the maximum, so room sides run from roomMinSize
	/// to roomMaxSize - 1; with both equal every side is roomMinSize.
	/// </summary>
	public int							roomMaxSize;
	public int							roomMinSize;

	public int							tileSpacing;
	
	public Transform					startObject;
	public Transform					exitObject;
	
	public Transform					wallTile;
	public Transform					inwardCornerTile;
	public Transform					outwardCornerTile;
	public Transform					endWallTile;
	public Transform					outwardEndWallTile;
	public Transform					emptyTile;
	public Transform					floorTile;
	public Transform					ceilingTile;
	public Transform					fillinTile;
	public Transform					teleporter;

	public int groundBaseHeight;
	public int wallBaseHeight;

	public virtual void Start() {

		// buildMap runs the whole generation chain synchronously, so by the next line the level is
		// already instantiated.
		buildMap();

		//rotate wall for testing
		// Turns the prefab 90 degrees about y. This runs after the level is built, so it only
		// affects later instantiations of the prefab.
		wallTile.rotation = Quaternion.Euler(0, 90, 0);
	}


	/// <summary>
	/// Centres the main camera (the one tagged MainCamera) over the grid: with mapWidth 20 the x
	/// becomes 9.5, halfway between cell positions 0 and 19, and an orthographicSize of half
	/// mapHeight fits the whole height in view.
	/// </summary>
	public virtual void updateCameraPosition() {
		Vector3 cameraPosition = Camera.main.transform.position;
		cameraPosition.x = mapWidth * 0.5f - 0.5f;
		cameraPosition.z = mapHeight * 0.5f - 0.5f;
		cameraPosition.y = 2;
		Camera.main.transform.position = cameraPosition;
		Camera.main.orthographicSize = mapHeight * 0.5f;
	}

	//generate the map grid and start creating rooms
	public virtual void buildMap() {
				
		//fill map with empty tiles
		for (var x = 0; x < mapWidth; x++) {
			for (var y = 0; y < mapHeight; y++) {
				// x is the outer loop, so one column's cells sit together; the stored coordinates
				// start at 1, which the later border tests (x > 1, Tile[0] == mapWidth) rely on.
				UnityScript.Lang.Array Tile = new UnityScript.Lang.Array(new object[] {x + 1, y + 1, null, null, null, null, null, null, null, null, null, null});
				map.Push(Tile);
			}
		}

		createRooms();
	}

	//set start point in map
	public virtual void setStart() {
		// The loop only serves to reach index num. When that cell is not floor the method calls
		// itself with a fresh pick, so it needs at least one floorTile cell to end. On success it
		// puts startObject in place of the floor and calls setExit, so the rest of generation runs
		// nested inside this call.
		var num = UnityEngine.Random.Range(0, map.length);
		for (var i = 0; i < map.length; i++) {
			if (i == num) {
					var Tile = map[i] as UnityScript.Lang.Array;
					if (Tile.length > 2) {
						if (Tile[2] == floorTile) {
							Tile[2] = startObject;
							setExit();	
							break;
						} else {
							setStart();
						}
				} else {//no object defined in map tile then call again
					setStart();
				}
			}
		}
	}

	//set exit point in map
	public virtual void setExit() {
		// Same random pick as setStart; the start cell no longer holds floorTile, so the exit
		// never lands on it. A hit calls constructMapModel before breaking out.
		var num = UnityEngine.Random.Range(0, map.length);
		for (var i = 0; i < map.length; i++) {
			if (i == num) {
				var Tile = map[i] as UnityScript.Lang.Array;
				if (Tile.length > 2) {
					if (Tile[2] == floorTile) {
						Tile[2] = exitObject;
						constructMapModel();
						break;
					} else {
						setExit();
					}
				} else {//no object defined in map tile then call again
					setExit();
				}
			}
		}	
	}
	
	public virtual void createRooms() {
		// Room number i becomes both the room id [5] and the area id [8] of the cells it claims.
		for (var i = 0; i < roomQuantity; i++) { //for num of rooms
			var num = UnityEngine.Random.Range(0, map.length); //choose a random point
			
			for (var j = 0; j < map.length; j++) { //loop from random point
				var Tile1 = map[j] as UnityScript.Lang.Array;
				
				// Add the index to the array for later usage
				Tile1[4] = j;
				
				// Only an empty cell can start a room, so a pick landing on an earlier room's
				// floor yields no room for this i; roomQuantity is an upper bound on the room
				// count.
				if ((num == j)&&(Tile1[2] == null)) {
					
					//generate random dimensions 
					var height = UnityEngine.Random.Range(roomMinSize, roomMaxSize);
					var width = UnityEngine.Random.Range(roomMinSize, roomMaxSize);

					// Create a horizontal corridor here
					var iter=0;
					// Runs mapHeight - Tile1[1] times, which caps the strip: with mapHeight 20 and a
					// start y of 15, a height of 8 yields only 5 tiles.
					for (var inner=System.Convert.ToInt32(Tile1[1]); inner<mapHeight; inner++) {
						
						if (iter<height) {
							// map[j + iter] steps along y within the start cell's column. Example:
							// mapHeight 10 and a start cell with Tile[1] 4 (y index 3) gives at
							// most 6 cells, y indices 3 to 8, so no room cell ever has Tile[1]
							// equal to mapHeight; a start in the last row places nothing.
							var Tile1X = map[j+iter] as UnityScript.Lang.Array;
							
							// Cells already claimed keep their earlier room and area ids, so
							// overlapping rooms touch rather than overwrite; unifyRooms merges
							// them later.
							if (Tile1X[2] == null) {
								Tile1X[2] = floorTile;
								Tile1X[5] = i;
	        					Tile1X[8] = i;
							}
							
							// Create a vertical lateral corridor at each point of the horizontal corridor
							var innerHeight=0;
							// From each strip cell, scans forward for cells in the same row (equal
							// [1]) but another column, taking up to width of them; only indices
							// from j onward are visited, so the block grows toward higher columns
							// and can reach the last one. Cells already floor still count toward
							// width.
							for (var innerWidth=j; innerWidth<map.length; innerWidth++) {
								var Tile1Y = map[innerWidth] as UnityScript.Lang.Array;
								if ((innerHeight<width)&&(object.Equals(Tile1Y[1], Tile1X[1]))&&(!object.Equals(Tile1Y[0], Tile1X[0]))) {
									if (Tile1Y[2] == null) {
										Tile1Y[2] = floorTile;
										Tile1Y[5] = i;
	        							Tile1Y[8] = i;
									}
									innerHeight++;
								}

							}
						}
						iter++;	
					}
				}
			}
		}
		
		//find any rooms
		unifyRooms();
	}
	
	public virtual void unifyRooms() {
		//array of standard rooms
		for (var i = 0; i < roomQuantity; i++) {
			
			// Each original room number is checked once; numbers already merged away own no cells
			// and so find no links. The returned value is not used here.
			var param = new UnityScript.Lang.Array(new System.Object[] {i});
			
			//find unique connections for each standard room
			findLinks(param, i);
			
		}
		// Walls are placed only after all merging, so the [5] and [8] they copy from floors are
		// final.
		addWalls();
	}

	//find connections
	public virtual int findLinks(UnityScript.Lang.Array ids, int id) {
		// Collects the room ids of floor cells touching (eight neighbours) any floor cell of the
		// given ids, drops id itself, and if any remain hands them to concatRooms, which relabels
		// and calls back here; the mutual recursion stops once a room has no foreign neighbour.
		// Returns id when nothing was merged and 0 otherwise.
		var connectedRooms=0;
		System.Collections.ArrayList connList = null;

		// Every caller in this class passes a one-element ids array.
		for (var z0 = 0; z0 < ids.length; z0++) {

			//list of linked rooms
			connList = new System.Collections.ArrayList();

			//loop through all map tiles
			for (var i = 0; i < map.length; i++) {

				//get map values
				var Tile = map[i] as UnityScript.Lang.Array;

				//if tile area matches current room area id
				if (object.Equals(Tile[5], ids[z0]) && Tile[2] == floorTile) {
					
					//get tile values
					var x = System.Convert.ToInt32(Tile[0]);
					var y = System.Convert.ToInt32(Tile[1]);
					
					//check tile is not on the map border
					if ((x > 1 && x < mapWidth) && (y > 1 && y < mapHeight)) {
						// The border test keeps all eight neighbour indices inside the map: x from
						// 2 to mapWidth - 1 means a column exists on each side, and y from 2 to
						// mapHeight - 1 keeps ±1 within the same column. Floor on the outer ring
						// is therefore never used to find links.
						var TileTop         		= map[i - mapHeight] as UnityScript.Lang.Array;
						var TileBottom      		= map[i + mapHeight] as UnityScript.Lang.Array;
						var TileLeft        		= map[i - 1] as UnityScript.Lang.Array;
						var TileRight       		= map[i + 1] as UnityScript.Lang.Array;
						var TileTopRight    		= map[(i - mapHeight) + 1] as UnityScript.Lang.Array;
						var TileTopLeft     		= map[(i - mapHeight) - 1] as UnityScript.Lang.Array;
						var TileBottomRight 	= map[(i + mapHeight) + 1] as UnityScript.Lang.Array;
						var TileBottomLeft  	= map[(i + mapHeight) - 1] as UnityScript.Lang.Array;
						
						//list of tiles to check
						var tilesToCheck = new UnityScript.Lang.Array(new System.Object[] {
							TileTop, TileBottom, TileLeft, TileRight, TileTopRight, TileTopLeft, TileBottomRight, TileBottomLeft
						});
						
						//foreach tile check for connections
						for (var j = 0; j < tilesToCheck.length; j++) {
							var Tile2 = tilesToCheck[j] as UnityScript.Lang.Array;
							// Diagonals count too, so rooms touching only at a corner also merge.
							if (Tile2[2] == floorTile &&
								!object.Equals(Tile2[5], z0) && !connList.Contains(Tile2[5])) { //if not already linked
									connList.Add(Tile2[5]);
							}
						}
					}
				}		
			}
		}
		
		// A room's own id is collected from its own neighbouring cells, so it is removed before
		// deciding whether anything is left to merge.
		if (connList.Contains(id)){
			connList.Remove(id);
		}

		//if zero connections then set connections to itself to avoid reupdating the model
		if (connList.Count == 0) {
			connectedRooms = id;
		} else {
			// Example: if room 2 touches rooms 5 and 7, all their cells get [5] = 2 and
			// findLinks(2) runs again to catch rooms now touching the larger room 2.
			concatRooms(connList, id);
			connectedRooms = 0;
		}
		
		return connectedRooms;
		
	}

	//join rooms by replace the id in all map tiles contained in map
	public virtual void concatRooms(System.Collections.ArrayList stack, int id) {
		UnityScript.Lang.Array Tile = null;
		
		//for each id in stack
		for (var z0 = 0; z0 < stack.Count; z0++) {
			
			//check overall map
			for (var i = 0; i < map.length; i++) {
				Tile = map[i] as UnityScript.Lang.Array;
				
				//if contains a tile that belongs to a linked room
				if (object.Equals(Tile[5], stack[z0])) {
					// Only [5] is rewritten; [8] keeps the original room number, which later lets
					// constructMapModel split a merged room into its areas.
					Tile[5] = id;
				}
			}
		}
		//recheck with new join
		findLinks(new UnityScript.Lang.Array(new System.Object[] {id}), id);
	}
	
	public virtual void constructMapModel() {

		// Ids go in by first appearance in map order, which fixes the Room n and Area n numbering
		// in renderModel.
		foreach (UnityScript.Lang.Array Tile  in map) {
			if ((Tile[5] != null) && !roomIdStack.Contains(Tile[5])) {
				roomIdStack.Add(Tile[5]);
			}
		}

		foreach (UnityScript.Lang.Array Tile  in map) {
			// The test is on [5] but the id gathered is [8], so only cells that belong to a room
			// contribute area ids.
			if ((Tile[5] != null) && !areaIdStack.Contains(Tile[8])) {
				areaIdStack.Add(Tile[8]);
			}
		}
		
		// Every room is paired with every area id and only non-empty pairs are kept, so a room
		// lists just the areas that have cells in it; the cost is rooms × areas × cells.
		foreach (var roomId  in roomIdStack) {
			
			var room = new UnityScript.Lang.Array();
			var roomAreas = new UnityScript.Lang.Array();
			
			foreach (var areaId  in areaIdStack) {
				
				var area = new UnityScript.Lang.Array();
				var areaBounds = new UnityScript.Lang.Array();
				
				var match = false;
				
				foreach (UnityScript.Lang.Array Tile  in map) {
					if (object.Equals(Tile[5], roomId) && object.Equals(Tile[8], areaId)) {
						areaBounds.Push(Tile);
						match = true;
					}
				}
				
				if (match) {
					// The area's cell list is wrapped in a one-element array, and roomAreas is
					// wrapped the same way below; renderModel indexes [0] to unwrap both.
					area.Push(areaBounds);
					roomAreas.Push(area);
				}
				
			}
			
			room.Push(roomAreas);
			mapObjectModel.Push(room);
		}
		
		renderModel();
	}
	
	//join rooms by setting the room id of each tile to 1
	public virtual void joinRooms(UnityScript.Lang.Array stack, int roomId) {
		
		for (var i = 0; i < stack.length; i++) {
			
			var Tile = stack[i] as UnityScript.Lang.Array;
			Tile[5] = 1;
		}
	}
	
	public virtual void createLinks() {

		var connectedRooms = new System.Collections.ArrayList();
		UnityScript.Lang.Array sourceRoom = null;
		UnityScript.Lang.Array sourceTile = null;

		// For each model room a random cell from a random area is set to emptyTile, and
		// findConnections looks for the nearest cell of a room not yet in connectedRooms; the
		// first room seeds that list.
		for (var i = 0; i < mapObjectModel.length; i++) {

			sourceRoom = mapObjectModel[i] as UnityScript.Lang.Array;
			var roomAreas = sourceRoom[0] as UnityScript.Lang.Array;
			
			if (i == 0) {
				Debug.Log("added first item");
				connectedRooms.Add(sourceRoom);
			}
			// roomAreas[k][0] is that area's cell list, the same unwrapping renderModel does.
			var areaModel = roomAreas[UnityEngine.Random.Range(0, roomAreas.length)] as UnityScript.Lang.Array;
			areaModel = areaModel[0] as UnityScript.Lang.Array;
			sourceTile = areaModel[UnityEngine.Random.Range(0, areaModel.length)] as UnityScript.Lang.Array;
			sourceTile[2] = emptyTile;
			
			var link_path = findConnections(connectedRooms, sourceRoom, sourceTile);
			if (link_path != null) {
			
				connectedRooms.Add(link_path[0]);
				
				sourceTile = link_path[0] as UnityScript.Lang.Array;
				sourceTile[2] = emptyTile;
				
			}
		}
		
		renderModel();
	}
	
	
	public virtual UnityScript.Lang.Array findConnections(System.Collections.ArrayList connectedList, UnityScript.Lang.Array sourceRoom, UnityScript.Lang.Array sourceTile) {
		// map.length exceeds any Manhattan distance on the grid, at most (mapWidth - 1) +
		// (mapHeight - 1), so the first candidate cell always replaces it.
		var closestDist = map.length;
		var closestNeighbour = new UnityScript.Lang.Array();
		var missingRoom = new UnityScript.Lang.Array();
		
		for (var i = 0; i < mapObjectModel.length; i++) {
			missingRoom = mapObjectModel[i] as UnityScript.Lang.Array;
			var destTile = missingRoom[0] as UnityScript.Lang.Array;
			
			//if room not already in connected list
			if (!connectedList.Contains(missingRoom)) {
				
				//loop through missing room and check for closest matching tile
				for (var j = 0; j < destTile.length; j++) {
					var Tile2 = destTile[j] as UnityScript.Lang.Array;
					// A null area entry ends the whole search with null.
					if (Tile2 == null) {
						return null;
					}
					var TileDest = Tile2[0] as UnityScript.Lang.Array;
					
					for (var k = 0; k < TileDest.length; k++) {
						var Tile = TileDest[k] as UnityScript.Lang.Array;
						
						var currentX = System.Convert.ToInt32(sourceTile[0]);
						var currentY = System.Convert.ToInt32(sourceTile[1]);
						var destX = System.Convert.ToInt32(Tile[0]);
						var destY = System.Convert.ToInt32(Tile[1]);
						
						// Cells carrying the source cell's own room id are skipped.
						if (!object.Equals(Tile[5], sourceTile[5])) {
							var dist = 0;
							
							//calculate x distance
							dist = (currentX >= destX)? (currentX - destX) : (destX - currentX);
							
							//calculate y distance
							dist += (currentY >= destY)? (currentY - destY) : (destY - currentY);
							
							if (dist < closestDist) {
								closestDist = dist;
								closestNeighbour = Tile;
							}
						}
					}
				}
			}
		}
		
		if (closestNeighbour != null) {
			closestNeighbour[2] = exitObject;
			
			Debug.Log("sourceTile= "+sourceTile[0]+","+sourceTile[1]);
			Debug.Log("closestNeighbour= "+closestNeighbour[0]+","+closestNeighbour[1]);
			
			return missingRoom;
		}
		return null;
	}
	
	public virtual void addWalls() {
		// count mirrors the foreach position, giving the cell index for neighbour lookups.
		var count = 0;
		foreach (UnityScript.Lang.Array Tile  in map) {
			// Each empty cell next to floor becomes a wall that takes that floor's room and area
			// ids, so it is grouped and rendered with that room. The four checks run in order and
			// each match overwrites the last, so floor in both neighbouring columns alone ends
			// with rotation 0.
			if (Tile[2] == null) {
				
				//add walls above
				if (!object.Equals(Tile[0], 1)) {
					// Tile[0] != 1 guarantees a previous column, so count - mapHeight is not
					// negative; the next check guards the next column the same way.
					var TileAbove = map[count - mapHeight] as UnityScript.Lang.Array;
					if (TileAbove[2] == floorTile) {
						Tile[2] = wallTile;
						Tile[3] = 180;
						Tile[5] = TileAbove[5];
						Tile[8] = TileAbove[8];
					}
				}
				
				//add walls below
				if (!object.Equals(Tile[0], mapWidth)) {
					var TileBelow = map[count + mapHeight] as UnityScript.Lang.Array;
					if (TileBelow[2] == floorTile) {
						Tile[2] = wallTile;
						Tile[3] = 0;
						Tile[5] = TileBelow[5];
						Tile[8] = TileBelow[8];
					}
				}
				
				//add walls right
				if (count != 0) {
					var TileRight = map[count - 1] as UnityScript.Lang.Array;
					if (TileRight.length > 2) {
						if (TileRight[2] == floorTile) {
							Tile[2] = wallTile;
							Tile[3] = 90;
							Tile[5] = TileRight[5];
							Tile[8] = TileRight[8];
						}
					}
				}
				
				//add walls left
				if (count != map.length - 1) {
					var TileLeft = map[count + 1] as UnityScript.Lang.Array;
					if (TileLeft.length > 2) {
						if (TileLeft[2] == floorTile) {
							Tile[2] = wallTile;
							Tile[3] = 270;
							Tile[5] = TileLeft[5];
							Tile[8] = TileLeft[8];
						}
					}
				}
			}
			count++;
		}
		
		closeGaps();
	}
	public virtual void closeGaps() {
		// Floor in the first and last columns, in the first row and in row mapHeight - 1 (the
		// highest row createRooms reaches) becomes wall; a cell matching two edges keeps the later
		// check's rotation.
		for (var i = 0; i < map.length; i ++) {
			var Tile = map[i] as UnityScript.Lang.Array;
			
			if (Tile[2] != null && Tile[2] == floorTile) {
				//turn floor tiles on the map boundaries into walls
				if (object.Equals(Tile[0], 1)) {
					Tile[2] = wallTile;
					Tile[3] = 0;
				}
				
				if (object.Equals(Tile[1], mapHeight - 1)) {
					Tile[2] = wallTile;
					Tile[3] = 90;
				}
				
				if (object.Equals(Tile[0], mapWidth)) {
					Tile[2] = wallTile;
					Tile[3] = 180;
				}
				
				if (object.Equals(Tile[1], 1)) {
					Tile[2] = wallTile;
					Tile[3] = 270;
				}
			}
		}
		addInwardCorners();
	}

	//add inwardCorners to map
	public virtual void addInwardCorners() {
		for (var i = 0; i < map.length; i++) {
			var Tile = map[i] as UnityScript.Lang.Array;
			var x = System.Convert.ToInt32(Tile[0]);
			var y = System.Convert.ToInt32(Tile[1]);
			// Only interior walls are examined, keeping the four neighbour indices valid. A wall
			// with floor on two adjacent sides becomes an inward corner and the last matching
			// check sets the rotation; since all corners are interior, the end-wall passes read
			// their neighbours without a border test.
			if (Tile[2] == wallTile && (x > 1 && x < mapWidth) && (y > 1 && y < mapHeight)  ) {
				//get the tiles around the wall
				var TileTop = map[i - mapHeight] as UnityScript.Lang.Array;
				var TileBottom = map[i + mapHeight] as UnityScript.Lang.Array;
				var TileLeft = map[i - 1] as UnityScript.Lang.Array;
				var TileRight = map[i + 1] as UnityScript.Lang.Array;
				
				//add topleft corner
				if (TileLeft[2] == floorTile  && TileTop[2] == floorTile) {
					Tile[2] = inwardCornerTile;
					Tile[3] = 90;
				}
				
				//add bottomleft corner
				if (TileTop[2] == floorTile  && TileRight[2] == floorTile) {
					
					Tile[2] = inwardCornerTile;
					Tile[3] = 180;
				}
				
				//add bottomright corner
				if (TileRight[2] == floorTile  && TileBottom[2] == floorTile) {
					
					Tile[2] = inwardCornerTile;
					Tile[3] = 270;
				}
				
				//add topright corner
				if (TileBottom[2] == floorTile  && TileLeft[2] == floorTile) {
					
					Tile[2] = inwardCornerTile;
					Tile[3] = 0;
				}
			}
		}
		addOutwardCorners();
	}

	//add outwardCorners to map
	public virtual void addOutwardCorners() {
		for (var i = 0; i < map.length; i++) {
			var Tile = map[i] as UnityScript.Lang.Array;
			var x = System.Convert.ToInt32(Tile[0]);
			var y = System.Convert.ToInt32(Tile[1]);
			// Floor cells become outward corners when two adjacent sides are plain wallTile; walls
			// already turned into inward corners do not count. The corner keeps the floor cell's
			// room and area ids.
			if (Tile[2] == floorTile && (x > 1 && x < mapWidth) && (y > 1 && y < mapHeight)) {
				//get the tiles around the floor tile
				var TileTop = map[i - mapHeight] as UnityScript.Lang.Array;
				var TileBottom = map[i + mapHeight] as UnityScript.Lang.Array;
				var TileLeft = map[i - 1] as UnityScript.Lang.Array;
				var TileRight = map[i + 1] as UnityScript.Lang.Array;
				
				//add topleft corner
				if (TileLeft[2] == wallTile  && TileTop[2] == wallTile) {
					Tile[2] = outwardCornerTile;
					Tile[3] = 90;
				}
				
				//add bottomleft corner
				if (TileTop[2] == wallTile  && TileRight[2] == wallTile) {
					
					Tile[2] = outwardCornerTile;
					Tile[3] = 180;
				}
				
				//add bottomright corner
				if (TileRight[2] == wallTile  && TileBottom[2] == wallTile) {
					
					Tile[2] = outwardCornerTile;
					Tile[3] = 270;
				}
				
				//add topright corner
				if (TileBottom[2] == wallTile  && TileLeft[2] == wallTile) {
					
					Tile[2] = outwardCornerTile;
					Tile[3] = 0;
				}
			}
		}
		addInwardEndWalls();
	}

	//add end walls to map
	public virtual void addInwardEndWalls() {
		var count = 0;
		foreach (UnityScript.Lang.Array Tile  in map) {
			// An inward corner with floor on three sides becomes endWallTile; only the third
			// pattern sets a rotation, the others keep the corner's.
			if (Tile[2] == inwardCornerTile) {
				var TileTop = map[count - mapHeight] as UnityScript.Lang.Array;
				var TileBottom = map[count + mapHeight] as UnityScript.Lang.Array;
				var TileLeft = map[count - 1] as UnityScript.Lang.Array;
				var TileRight = map[count + 1] as UnityScript.Lang.Array;
				
				if (tileCheck(new UnityScript.Lang.Array(new System.Object[] {TileTop[2], TileLeft[2], TileRight[2]}), new UnityScript.Lang.Array(new System.Object[] {floorTile}))) {
					Tile[2] = endWallTile;
				}
				
				if (tileCheck(new UnityScript.Lang.Array(new System.Object[] {TileBottom[2], TileLeft[2], TileRight[2]}), new UnityScript.Lang.Array(new System.Object[] {floorTile}))) {
					Tile[2] = endWallTile;
				}
				
				if (tileCheck(new UnityScript.Lang.Array(new System.Object[] {TileLeft[2], TileTop[2], TileBottom[2]}), new UnityScript.Lang.Array(new System.Object[] {floorTile}))) {
					Tile[2] = endWallTile;
					Tile[3] = 90;
				}
				
				if (tileCheck(new UnityScript.Lang.Array(new System.Object[] {TileRight[2], TileTop[2], TileBottom[2]}), new UnityScript.Lang.Array(new System.Object[] {floorTile}))) {
					Tile[2] = endWallTile;
				}
			}
			count++;
		}
		addOutwardEndWalls();
	}

	//add end walls to map
	public virtual void addOutwardEndWalls() {
		var count = 0;
		foreach (UnityScript.Lang.Array Tile  in map) {
			// Same three-sided test as the inward pass, here against wallTile around outward
			// corners.
			if (Tile[2] == outwardCornerTile) {
				var TileTop = map[count - mapHeight] as UnityScript.Lang.Array;
				var TileBottom = map[count + mapHeight] as UnityScript.Lang.Array;
				var TileLeft = map[count - 1] as UnityScript.Lang.Array;
				var TileRight = map[count + 1] as UnityScript.Lang.Array;
				
				if (tileCheck(new UnityScript.Lang.Array(new System.Object[] {TileTop[2], TileLeft[2], TileRight[2]}), new UnityScript.Lang.Array(new System.Object[] {wallTile}))) {
					Tile[2] = outwardEndWallTile;
				}
				
				if (tileCheck(new UnityScript.Lang.Array(new System.Object[] {TileBottom[2], TileLeft[2], TileRight[2]}), new UnityScript.Lang.Array(new System.Object[] {wallTile}))) {
					Tile[2] = outwardEndWallTile;
				}
				
				if (tileCheck(new UnityScript.Lang.Array(new System.Object[] {TileLeft[2], TileTop[2], TileBottom[2]}), new UnityScript.Lang.Array(new System.Object[] {wallTile}))) {
					Tile[2] = outwardEndWallTile;
					Tile[3] = 90;
				}
				
				if (tileCheck(new UnityScript.Lang.Array(new System.Object[] {TileRight[2], TileTop[2], TileBottom[2]}), new UnityScript.Lang.Array(new System.Object[] {wallTile}))) {
					Tile[2] = outwardEndWallTile;
				}
			}
			count++;
		}
		fillWallGaps();
	}

	public virtual bool tileCheck(UnityScript.Lang.Array tileObjects, UnityScript.Lang.Array tileTypes) {
		// True only when every element of tileObjects equals every element of tileTypes; with one
		// type this means all objects are that prefab. Empty tileObjects gives true; {floor,
		// floor, wall} against {floor} gives false.
		var allMatch = true;
		
		foreach (UnityEngine.Transform tileobject  in tileObjects) {
			foreach (UnityEngine.Transform tileType  in tileTypes) {
				if (allMatch && tileobject != tileType) {
					allMatch = false;
				}
			}
		}
		
		return allMatch;
	}

	//fill wall gaps
	public virtual void fillWallGaps() {
		for (var i = 0; i < map.length; i++) {
			var Tile = map[i] as UnityScript.Lang.Array;
			var x = System.Convert.ToInt32(Tile[0]);
			var y = System.Convert.ToInt32(Tile[1]);
			
			if (Tile[2] == wallTile || Tile[2] == inwardCornerTile || Tile[2] == outwardCornerTile) {
				if ((x > 1) && (x < mapWidth) && (y > 1) && (y < mapHeight)) {
					var TileTop = map[i - mapHeight] as UnityScript.Lang.Array;
					var TileBottom = map[i + mapHeight] as UnityScript.Lang.Array;
					var TileLeft = map[i - 1] as UnityScript.Lang.Array;
					var TileRight = map[i + 1] as UnityScript.Lang.Array;
					
					// Tile[3] is a boxed int, so as int? yields the rotation or null; 90 and null
					// match no case and leave [7] unset. Within a case later checks overwrite
					// earlier ones, e.g. a rotation-0 wall with floor at i + 1 and in the previous
					// column ends with [7] = 180, which renderArea turns into a fillinTile child.
					switch (Tile[3] as int?) {
						//Up
						case 0:
							if (Tile[2] != outwardCornerTile) {
								//fillin right
								if (TileRight[2] == floorTile) {
									Tile[7] = 270;
								}
								//fillin up
								if (TileTop[2] == floorTile) {
									Tile[7] = 180;
								}
							}
							break;
						
						case 180:
							//Down
							if (Tile[2] != outwardCornerTile) {
								//fillin left
								if (TileLeft[2] == floorTile) {
									Tile[7] = 270;
								}
							}
							break;
						
						case 270:
							//Left
							if (Tile[2] != outwardCornerTile) {
								//fillin up
								if (TileLeft[2] == floorTile) {
									Tile[7] = 180;
								}
								//fillin down
								if (TileLeft[2] == floorTile) {
									Tile[7] = 180;
								}
								//fillin top
								if (TileTop[2] == floorTile) {
									Tile[7] = 270;
								}
							}
							break;
					}
				}
			}
		}
		cleanWalls();
	}

	public virtual void fillCeiling() {

		foreach (UnityScript.Lang.Array Tile  in map) {
			// Cells still undecided become ceiling; they carry no room id, so renderModel skips
			// them and only renderFiller instantiates them.
			if (Tile[2] == null) {
				Tile[2] = ceilingTile;
			}
		}
		
		setStart();
	}

	public virtual void fillEmpty() {
		// Same sweep as fillCeiling but with emptyTile, followed by a render instead of start
		// placement.
		for (var i = 0; i < map.length; i++) {
			var Tile = map[i] as UnityScript.Lang.Array;
			if (Tile[2] == null) {
				Tile[2] = emptyTile;
			}
		}
		renderModel();
	}

	//clean up walls that intersect with floor tiles
	public virtual void cleanWalls() {
		for (var i = 0; i < map.length; i++) {
			var Tile = map[i] as UnityScript.Lang.Array;
			var x = System.Convert.ToInt32(Tile[0]);
			var y = System.Convert.ToInt32(Tile[1]);
			
			// A corner or end wall with floor on all four sides turns back into floor, taking the
			// previous column neighbour's room id; [3] and [7] are cleared so renderArea adds no
			// rotation or fill-in, while [8] is left as it was.
			if (Tile[2] == outwardCornerTile || Tile[2] == inwardCornerTile || Tile[2] == endWallTile) {
				//get the tiles around the wall
				if ((x > 1) && (x < mapWidth) && (y > 1) && (y < mapHeight)) {
					var TileTop = map[i - mapHeight] as UnityScript.Lang.Array;
					var TileBottom = map[i + mapHeight] as UnityScript.Lang.Array;
					var TileLeft = map[i - 1] as UnityScript.Lang.Array;
					var TileRight = map[i + 1] as UnityScript.Lang.Array;
					
					if (TileLeft[2] == floorTile && TileRight[2] == floorTile && TileTop[2] == floorTile && TileBottom[2] == floorTile) {
						Tile[2] = floorTile;
						Tile[5] = TileTop[5];
						Tile[7] = null;
						Tile[3] = null;
					}
				}
			}
		}
		
		fillCeiling();
	}

	public virtual void createTile(UnityScript.Lang.Array Tile) {
		// The string room id corridor never equals the integer room ids, so constructMapModel
		// would group such cells as a room of their own.
		Tile[2] = emptyTile;
		Tile[5] = "corridor";
	}
	
	public virtual void createPoint(UnityScript.Lang.Array Tile) {
		Tile[2] = exitObject;
		Tile[5] = "corridor";
	}
	
	public virtual void renderModel() {
		
		// Each call creates a new root named Map holding one child per room (layer Room, with
		// RoomControllerScript added by name) and one grandchild per area (layer Area).
		// NameToLayer gives -1 for a layer name that is not defined.
		var mapList = new UnityEngine.GameObject();
		mapList.name = "Map";
		
		var rooms = 0;
		
		foreach (UnityScript.Lang.Array roomInstance  in mapObjectModel) {
			
			var roomGroup = new UnityEngine.GameObject();
			roomGroup.name = "Room " + rooms;
			roomGroup.transform.parent = mapList.transform;
			roomGroup.layer = UnityEngine.LayerMask.NameToLayer("Room");
			roomGroup.AddComponent("RoomControllerScript");
			
			var areas = 0;
			
			foreach (UnityScript.Lang.Array areaInstance  in roomInstance[0] as UnityScript.Lang.Array) {
				var areaGroup = new UnityEngine.GameObject();
				areaGroup.name = "Area " + areas;
				areaGroup.transform.parent = roomGroup.transform;
				areaGroup.layer = UnityEngine.LayerMask.NameToLayer("Area");
				
				renderArea(areaInstance[0] as UnityScript.Lang.Array, areaGroup, rooms);
				
				areas++;
				
			}
			rooms++;
		}
		// Ceiling cells are instantiated only after all rooms.
		renderFiller();
	}
	
	public virtual void renderArea(UnityScript.Lang.Array area, UnityEngine.GameObject parentArea, int roomId) {
		
		for (var i = 0; i < area.length; i++) {
			var Tile = area[i] as UnityScript.Lang.Array;
			if (Tile[2] != null) {
				
				// World position uses the 1-based grid values, so grid cell x 0, y 0 lands at (1,
				// 0, 1).
				var position = new UnityEngine.Vector3(System.Convert.ToSingle(Tile[0]), 0, System.Convert.ToSingle(Tile[1]));
				if (Tile[2] == wallTile) {
					position.y = 0;
				}
				
				var cloned = Tile[2] as UnityEngine.Transform;
				
				// The rotation is written onto the prefab Transform before Instantiate copies it,
				// so it stays on the prefab: a later cell of the same prefab with no [3] comes out
				// at the last rotation used.
				if (!(Tile[3] == null)) {
					var rotation = System.Convert.ToInt32(Tile[3]);
					Vector3 clonedAngles = cloned.eulerAngles;
					clonedAngles.y = rotation;
					cloned.eulerAngles = clonedAngles;
				}
				
				var instance = UnityEngine.Object.Instantiate(cloned, position, cloned.rotation) as Transform;
				instance.parent = parentArea.transform;
				if (!(Tile[5] == null)) {
					// Names read area id, instance name, then the 1-based x,y.
					instance.name = Tile[8]+", "+instance.name+", "+Tile[0]+","+Tile[1];
				} else {
					instance.name = instance.name+", "+Tile[0]+","+Tile[1];
				}
				
				// The start cell no longer holds floorTile, so a floor tile is added at the same
				// spot under the same area.
				if (Tile[2] == startObject) {
					instance.name = "spawnPoint";
					
					createTile(floorTile, position, Tile, parentArea);
				}
				
				// fillin is the same Transform as fillinTile, so the rotation set on fillinTile is
				// what gets instantiated: the prefab's current y plus [7], e.g. a wall at 90 with
				// [7] 270 gives 360. The fill-in is parented to the tile instance.
				if (!(Tile[7] == null)) {
					var fillin = fillinTile;
					
					position.y = 0;
					
					var rotation = System.Convert.ToInt32(Tile[7]);
					var rotationMod = cloned.eulerAngles.y + rotation;
					Vector3 fillinAngles = fillinTile.eulerAngles;
					fillinAngles.y = rotationMod;
					fillinTile.eulerAngles = fillinAngles;
					
					var instanceFill = UnityEngine.Object.Instantiate(fillin, position, fillin.rotation) as Transform;
					instanceFill.parent = instance;
					
				}
			}
			
		}
	}

	
	public virtual void createTile(UnityEngine.Transform tileInstance, UnityEngine.Vector3 tilePosition, UnityScript.Lang.Array mapTileCoords, UnityEngine.GameObject parent) {
	// Instantiates a prefab at a position under parent and names it the way renderArea does;
	// renderArea uses it for the floor under the spawn point.
	var instance = UnityEngine.Object.Instantiate(tileInstance, tilePosition, tileInstance.rotation) as Transform;
	instance.parent = parent.transform;
	
	if (!(mapTileCoords[5] == null)) {
		instance.name = mapTileCoords[8]+", "+instance.name+", "+mapTileCoords[0]+","+mapTileCoords[1];
	} else {
		instance.name = instance.name+", "+mapTileCoords[0]+","+mapTileCoords[1];
	}
	}
	
	public virtual void renderFiller() {
		
		var count = 0;
		
		// Needs a scene object named Enviroment; GameObject.Find returns null when none exists.
		var EnviromentTile = GameObject.Find("Enviroment");
		
		for (var j = 0; j < mapWidth; j++) {
			for (var k = 0; k < mapHeight; k++) {
				// j and k walk the grid in the order buildMap filled it, so count equals the cell
				// index.
				var Tile = map[count] as UnityScript.Lang.Array;
				
				if (Tile[2] == ceilingTile) {
					// Ceiling is placed at 0-based j, k while renderArea used 1-based values;
					// shifting Enviroment by (1, 0, 1) afterwards moves every child one cell, so
					// cell x 2, y 3 placed at (2, 2.5, 3) ends at (3, 2.5, 4) in world space,
					// above its floor.
					var position = new UnityEngine.Vector3(j, 2.5f, k);
					var cloned = Tile[2] as UnityEngine.Transform;
					var instance = UnityEngine.Object.Instantiate(ceilingTile, position, cloned.rotation) as Transform;
					instance.parent = EnviromentTile.transform;
					instance.name = Tile[2] + ", " + instance.name+", "+Tile[0]+","+Tile[1];
					
				}
				count++;
			}
		}
		EnviromentTile.transform.position = EnviromentTile.transform.position + new UnityEngine.Vector3(1.0f, 0, 1.0f);
		triggerWorldSpawn();
	}

	public virtual void triggerWorldSpawn() {

		// Needs an object named WorldSpawn; SendMessage calls spawnPlayers on each of its
		// components that defines it, as the last step of generation.
		var findSpawnObject = GameObject.Find("WorldSpawn");
		findSpawnObject.SendMessage("spawnPlayers");
	}
}
