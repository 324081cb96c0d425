/*
 * Builds and edits a tile map split into square chunks of chunkSize tiles, each a Chunk object
 * kept in chunkStorage by chunk column and row, which may run below zero. Build creates the
 * storage and any missing chunks, copies the size settings into each chunk and builds it, then
 * optionally autotiles and places colliders. Edits go through setTile, which turns map tile
 * coordinates into the chunk's local ones and can mark that chunk dirty. Colliders are separate
 * objects under a holder, kept in a flat array at y * mapX + x. Tile row y sits at world -y, so
 * many calls flip the y axis.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[ExecuteInEditMode]
public class TileLayer : AssemblyCSharp.TileStorage
{
	/// <summary>
	/// Indexed [column, row]; column and row start at NegativeChunkCollumns and NegativeChunkRows.
	/// </summary>
	[SerializeField] public AssemblyCSharp.ChunkStorage chunkStorage;

	public GameObject colliderHolder;
	public PhysicsMaterial2D colliderMaterial;
	/// <summary>
	/// Flat array with one slot per tile at y * mapX + x, sized mapX * mapY; changing mapX changes
	/// which slot a tile uses.
	/// </summary>
	public GameObject[] colliders;
	public AssemblyCSharp.Tilegrid tilegrid;

	public bool buildOnStart = true;
	private bool sizeDirty;

	private Texture2D texture;

	public delegate void OnBuildComplete(TileLayer tilegrid);

	public event OnBuildComplete onBuildComplete;

	public Color[] colors;

	public bool automaticColliders;

	protected override void Start()
	{
		base.Start();
	}

	protected override void Update()
	{
		base.Update();
	}

	/// <summary>
	/// Every slot in the chunk range must hold a chunk, as the result of getChunk is used without a
	/// check; run Build first.
	/// </summary>
	public void setAll(int sheetIndex)
	{
		print("setting all tiles to " + sheetIndex);

		for (int x = NegativeChunkCollumns; x < chunkCollumns; x++)
		{
			for (int y = NegativeChunkRows; y < chunkRows; y++)
			{
				var chunk = getChunk(x, y);
				chunk.setAll(sheetIndex);

				chunk.clearColor();
			}
		}
	}

	public void clearTiles()
	{
		
		foreach (AssemblyCSharp.ChunkCollection i in chunkStorage)
		{
			foreach (Chunk j in i)
			{
				j.clearTiles();
			}
		}
	}

	private void OnDrawGizmosSelected()
	{

		Gizmos.color = Color.red;

	}

	/// <summary>
	/// Colliders are reset only when the array is missing or smaller than the map, so shrinking the
	/// map keeps the existing ones.
	/// </summary>
	public void Build(bool autoTile = false)
	{
		if (colliders == null || colliders.Length < mapX * mapY)
		{
			// The old colliders' indices no longer fit the grown map, so they go with their holder.
			if (colliders != null)
				destroyColliders();
			colliders = new GameObject[mapX * mapY];

			if (colliderHolder == null)
				createColliderHolder();

			print("resetting colliders");
		}

		// Storage is created only when absent or empty; a filled storage is reused and only
		// updated below.
		if (chunkStorage == null || chunkStorage.Length == 0)
		{

			chunkStorage = new AssemblyCSharp.ChunkStorage(NegativeChunkCollumns, NegativeChunkRows, chunkCollumns, chunkRows);

			for (int x = NegativeChunkCollumns; x < chunkCollumns; x++)
			{
				for (int y = NegativeChunkRows; y < chunkRows; y++)
				{
					addChunk(x, y);
				}
			}
		}


		for (int x = NegativeChunkCollumns; x < chunkCollumns; x++)
		{
			for (int y = NegativeChunkRows; y < chunkRows; y++)
			{
				// A slot left empty by growing the storage gets its chunk here.
				if (chunkStorage[x, y] == null) addChunk(x, y);
				Chunk chunk = chunkStorage[x, y];

				// Size settings are pushed into each chunk before it builds, so changes to
				// tileMeshSize or tileSize take effect on the next Build.
				chunk.tileMeshSize = tileMeshSize;
				chunk.tileSize = tileSize;

				chunk.Build();
			}
		}

		// Autotiling runs after every chunk is built, so each tile can read its neighbours' values
		// from any chunk.
		if (autoTile)
		{
			for (int x = startX; x < mapX; x++)
			{
				for (int y = startY; y < mapY; y++)
				{
					AutoTile(x, y, true);
				}
			}
		}

		if (automaticColliders)
		{
			placeColliders();
		}

		// The bounds are centred on the transform: mapX 10, mapY 8, tileMeshSize 1 at the origin
		// gives x from -5 and y from -4, 10 by 8.
		bounds.Set(transform.position.x - mapX * tileMeshSize / 2, transform.position.y - mapY * tileMeshSize / 2,
		           mapX * tileMeshSize, mapY * tileMeshSize);
	}

	/// <summary>
	/// Creates and configures a chunk, places it at its column times chunkSize and its row times
	/// -chunkSize, and stores it. A coordinate outside the current range grows the storage and
	/// moves the matching map edge: with chunkSize 10 and 3 columns, chunkX 3 resizes to 4 columns
	/// and sets mapX to 40.
	/// </summary>
	public Chunk addChunk(int chunkX, int chunkY, bool build = false)
	{
		Debug.Log("adding chunk at: " + chunkX + " , " + chunkY);

		var go = CreateChunk(chunkX, chunkY);

		var chunk = go.GetComponent<Chunk>();

		chunk.GetComponent<Renderer>().sortingLayerName = sortingLayer;
		chunk.GetComponent<Renderer>().sortingOrder = sortingOrder;

		chunk.GetComponent<Renderer>().receiveShadows = chunk.GetComponent<Renderer>().castShadows = false;

		chunk.tileMeshSize = tileMeshSize;
		chunk.tileLayer = this;

		// Each chunk sees itself as a chunkSize by chunkSize map, whatever the size of the whole
		// layer.
		chunk.mapX = chunkSize;
		chunk.mapY = chunkSize;

		chunk.xID = chunkX;
		chunk.yID = chunkY;

		chunk.transform.localPosition = new Vector3(chunkX * chunkSize , -(chunkY * chunkSize));
		
		chunk.tileSize = tileSize;
		chunk.tileMaterial = tileMaterial;

		if (chunkX >= chunkCollumns)
		{
			
			Debug.Log("resizing tilegrid X from : " + chunkStorage.Length + " to " + (chunkX + 1));
			chunkStorage.resize((chunkX + 1), chunkRows);

			mapX = ((chunkX + 1) * chunkSize);
		}
		else if (chunkX < NegativeChunkCollumns)
		{
			Debug.Log("resizing tilegrid X from : " + NegativeChunkCollumns + " to " + chunkX);
			chunkStorage.resize(chunkX, chunkRows);

			startX = chunkX * chunkSize;
		}

		// The row check is made against the length of the target column's array, which is read
		// after any column resize above.
		if (chunkY >= chunkStorage[chunkX].chunks.Length)
		{
			Debug.Log("resizing tilegrid Y from " + chunkStorage[chunkX].chunks.Length + " to " + (chunkY + 1));
			chunkStorage.resize(chunkCollumns, chunkY +1 );

			mapY = ((chunkY + 1) * chunkSize);
		}
		else if (chunkY < -chunkStorage[chunkX].negativeLength)
		{
			Debug.Log("resizing tilegrid Y from " + - chunkStorage[chunkX].negativeChunks.Length + " to " + (chunkY - 1));
			chunkStorage.resize(chunkCollumns, chunkY - 1);

			startY = chunkY * chunkSize;
		}

		

		// The chunk is stored before Init, so anything Init reaches through tileLayer can already
		// find it in the storage.
		chunkStorage[chunkX, chunkY] = chunk;

		chunk.Init();

		if (build == true)
		{
			chunk.Build();
		}

		return chunk;
	}

	/// <summary>
	/// Overrides must return an object carrying a Chunk component, since addChunk reads it with
	/// GetComponent and uses it directly.
	/// </summary>
	protected virtual GameObject CreateChunk(int chunkX, int chunkY)
	{
		var go = new GameObject("chunk[ " + chunkX + " , " + chunkY + " ] ") ;

		go.transform.parent = gameObject.transform;

		go.AddComponent<Chunk>();
		return go;
	}

	/// <summary>
	/// Rebuilds every collider from scratch: all old ones are destroyed, the array is reallocated
	/// to mapX * mapY, and each tile from (0, 0) to (mapX - 1, mapY - 1) with a value of 0 or more
	/// gets one. getTileValue gives -1 outside the map or where no chunk exists, so those cells
	/// stay open.
	/// </summary>
	public override void placeColliders()
	{

		int x = 0;
		int y = 0;

		if (colliders != null)
		{
			foreach (GameObject c in colliders)
			{
				DestroyImmediate(c);
			}
		}

		colliders = new GameObject[mapX * mapY];

		for (y = 0; y < mapY; y++)
		{
			for (x = 0; x < mapX; x++)
			{
				// Only tiles with a non-negative value get a collider.
				if (getTileValue(x, y) >= 0 && x >= 0 && x < mapX && y >= 0 && y < mapY &&
				    colliders[y * mapX + x] == null)
				{
					setCollider(x, y, true);
				}
			}
		}
	}

	public void refreshMesh()
	{
		
		foreach (AssemblyCSharp.ChunkCollection i in chunkStorage)
		{
			
			foreach (Chunk j in i)
			{
				j.refreshMesh();
			}
		}
	}

	/// <summary>
	/// Converts map coordinates to chunk-local ones: tileX 23 with chunkSize 10 falls in chunk 2 at
	/// local 3, and tileX -3 falls in chunk -1 at local 7. With build set, the chunk is only marked
	/// dirty and is not rebuilt here.
	/// </summary>
	public virtual AssemblyCSharp.Tile setTile(int tileX, int tileY, int indexX, int indexY, bool build = false, bool autoTile = false)
	{
		var chunk = getChunkForTile(tileX, tileY);

		int localX = tileX - chunk.xID * chunkSize;
		int localY = tileY - chunk.yID * chunkSize;

		var tile = chunk.setTile(localX, localY, indexX, indexY);

		if (autoTile)
		{
			AutoTile(tileX, tileY, true);
		}

		if (build == true)
		{
			chunk.dirty = true;
		}

		return tile;
	}

	/// <summary>
	/// Collects the tiles whose cells overlap a world rect, with y up. The y flip turns the top
	/// edge into the smallest row: with tileMeshSize 1, x 0 to 2.5 and y -3 to -1 give rows 1 to 3
	/// and columns 0 to 2, both ends inclusive, up to 9 tiles. Cells that return no tile are
	/// skipped.
	/// </summary>
	public List<AssemblyCSharp.Tile> getTilesInRect(Rect rect)
	{
		List<AssemblyCSharp.Tile> tiles = new List<AssemblyCSharp.Tile>();

		// Corners may lie on unset tiles or off the map, so they are positions, not tiles.
		Vector2 from = worldToTileVec(rect.xMin, rect.yMax, true);
		Vector2 to = worldToTileVec(rect.xMax, rect.yMin, true);

		int xTiles = (int) (to.x - from.x);
		int yTiles = (int) (to.y - from.y);

		for (int x = (int) from.x; x <= from.x + xTiles; x++)
		{
			for (int y = (int) from.y; y <= from.y + yTiles; y++)
			{
				AssemblyCSharp.Tile tile = getTile(x, y);

				if (tile == null)
				{
					continue;
				}

				tiles.Add(tile);
			}
		}

		return tiles;

	}

	/// <summary>
	/// Flattens the chunk position row by row: tile (23, 5) with chunkSize 10 and 3 chunk columns
	/// gives 0 * 3 + 2 = 2.
	/// </summary>
	public int getChunkID(int tileX, int tileY)
	{
		int collumn = Mathf.FloorToInt(tileX / chunkSize);

		int row = Mathf.FloorToInt(tileY / chunkSize);

		return row * chunkCollumns +  collumn;
	}

	public Chunk getChunkForTile(int tileX, int tileY)
	{

		// Float division and then a floor send negative tiles to negative chunks: -3 / 10 floors
		// to -1, where integer division would give 0.
		int chunkX = (int) Math.Floor((float) tileX / chunkSize);
		int chunkY = (int) Math.Floor((float) tileY / chunkSize);
		return getChunk(chunkX, chunkY);
	}

	/// <summary>
	/// The flat index is row-major from 0, so only tiles with both coordinates at 0 or more can be
	/// reached this way.
	/// </summary>
	public Chunk getChunkForTile(int index)
	{
		Vector2 vectorIndex = indexToVector(index);

		return getChunkForTile((int) vectorIndex.x, (int) vectorIndex.y);
	}

	/// <summary>
	/// With val true and an empty slot, creates a static collider at the tile's centre and returns
	/// it; with val false, destroys whatever is in the slot. Every other case returns null,
	/// including val true when a collider already exists. The slot is y * mapX + x, so the tile
	/// must lie inside 0..mapX-1 and 0..mapY-1.
	/// </summary>
	public virtual GameObject setCollider(int tileX, int tileY, bool val, bool cloud = false)
	{
		if ((colliders[tileY * mapX + tileX] == null) && (val == true))
		{
			var col = new GameObject("tilecollider");
			col.isStatic = true;
			if (colliderHolder == null)
			{
				// Build's holder, or a new one when destroyColliders took it.
				Transform holder = transform.FindChild("tilecolliders");
				if (holder != null)
					colliderHolder = holder.gameObject;
				else
					createColliderHolder();
			}

			col.transform.parent = colliderHolder.transform;

			// A cloud tile gets a 1 by 1 box; any other tile gets an edge loop that closes on its
			// first point around the unit square.
			if (cloud == true)
			{
				col.AddComponent<BoxCollider2D>();
				col.GetComponent<BoxCollider2D>().size = new Vector2(1f, 1f);
			}
			else
			{

				var edge = col.AddComponent<EdgeCollider2D>();

				if (colliderMaterial != null)
				{
					edge.sharedMaterial = colliderMaterial;
				}

				edge.points = new[]
							  {
									new Vector2(-.5f, .5f), new Vector2(.5f, .5f),
									new Vector2(.5f, -.5f), new Vector2(-.5f, -.5f),
									new Vector2(-.5f, .5f),
							  };
			}

			// The +.5 and -.5 offsets move the collider to the tile's centre, and the y is
			// subtracted because rows run downward.
			col.transform.position = new Vector3(transform.position.x + tileX + .5f, transform.position.y - tileY - .5f);
			colliders[tileY * mapX + tileX] = col;
			return col;
		}
		else if (val == false)
		{
			// Destroy is not allowed outside play mode in Unity, so edit-mode calls destroy at
			// once.
			if (Application.isPlaying == false)
			{
				DestroyImmediate(colliders[tileY * mapX + tileX]);
			}
			else
			{
				Destroy(colliders[tileY * mapX + tileX]);
			}

			colliders[tileY * mapX + tileX] = null;
		}

		return null;
	}

	void createColliderHolder()
	{
		// setCollider finds this holder by the same name when the field has been cleared.
		colliderHolder = new GameObject("tilecolliders");
		var holder = colliderHolder.AddComponent<TileColliderHolderC>();
		holder.tilegrid = tilegrid;
		colliderHolder.transform.parent = transform;
	}

	public void destroyColliders()
	{
		DestroyImmediate(colliderHolder);
		colliderHolder= null;
		colliders = null;
	}

	public bool getCollider(int tileX, int tileY)
	{

		var val = colliders[tileY * mapX + tileX];
		if (val == null)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// The id is read as a position on a 16-column sheet: id 37 gives sheet column 5, row 2.
	/// </summary>
	public virtual AssemblyCSharp.Tile setTile(int tileX, int tileY, int id, bool build = false , bool autoTile = false)
	{
		Vector2 tileSheetPosition = IDToVector(id);

		return setTile(tileX, tileY, (int) tileSheetPosition.x, (int) tileSheetPosition.y, build, autoTile);
	}

	/// <summary>
	/// Gathers the connected region that matches the start tile, by exact ID or by type when
	/// useTileType is set, then runs a full Build with no autotiling. The start tile's ID sets the
	/// value every other tile must match.
	/// </summary>
	public List<AssemblyCSharp.Tile> FloodFill(int tileX, int tileY, bool useTileType = false)
	{
		List<AssemblyCSharp.Tile> tiles = new List<AssemblyCSharp.Tile>();
		var floodTile = getTile(tileX, tileY);
		doFloodFill(floodTile.ID, tileX, tileY, ref tiles, useTileType);
		Build();


		return tiles;
	}

	/// <summary>
	/// Recursive 4-way fill. A tile already in the list is not visited again, so the map is left as
	/// it is. Large regions recurse deeply.
	/// </summary>
	private void doFloodFill(int ID, int tileX, int tileY, ref List<AssemblyCSharp.Tile> tiles, bool useTileType = false)
	{
		AssemblyCSharp.Tile tile = getTile(tileX, tileY);

		if (tile == null || tiles.Contains(tile))
		{
			return;
		}

		// By type, IDs 33 and 40 both give type 2 and so join one region.
		if (useTileType &&
		    AssemblyCSharp.TileStorage.GetTileTupe(ID) != AssemblyCSharp.TileStorage.GetTileTupe(tile.ID))
		{
			return;
		}

		if (useTileType == false)
		{
			if (tile.ID != ID)
			{
				return;
			}
		}

		tiles.Add(getTile(tileX, tileY));

		doFloodFill(ID, tileX - 1, tileY, ref tiles, useTileType);
		doFloodFill(ID, tileX + 1, tileY, ref tiles, useTileType);
		doFloodFill(ID, tileX, tileY - 1, ref tiles, useTileType);
		doFloodFill(ID, tileX, tileY + 1, ref tiles, useTileType);
	}

	public List<AssemblyCSharp.Tile> FloodFillTile(int tileX, int tileY, int tileID, bool solid = true,
	                                               bool autoTile = true, bool useTileType = false)
	{
		// The region is found before anything is changed, so setting tiles in the loop cannot
		// alter which tiles take part.
		var tiles = FloodFill(tileX,tileY,useTileType);

		Debug.Log("floodfilled tiles: " + tiles.Count + " , useTileType: " + useTileType);

		for (int i = 0; i < tiles.Count; i++)
		{
			// Each tile is set without a chunk build; the single Build after the loop rebuilds
			// everything once.
			setTile(tiles[i].xIndex,tiles[i].yIndex,tileID,false,autoTile);
			setCollider(tiles[i].xIndex, tiles[i].yIndex, solid);
		}

		Build();

		return tiles;
	}

	public List<AssemblyCSharp.Tile> LineCast(Vector2 origin, Vector2 dest, bool worldY = false)
	{
		return LineCastInt(origin, dest, worldY);
	}

	/// <summary>
	/// Walks the grid cells from origin to dest, moving one cell in x or in y on each step, so it
	/// visits 1 + dx + dy cells. From (0,0) to (3,1): dx 3, dy 1, error 2; the cells are (0,0),
	/// (1,0), (1,1), (2,1), (3,1). Cells off the map add null entries.
	/// </summary>
	private List<AssemblyCSharp.Tile> LineCastInt(Vector2 origin, Vector2 dest, bool invertY = false)
	{
		List<AssemblyCSharp.Tile> ray = new List<AssemblyCSharp.Tile>();

		if (invertY)
		{
			origin.Set(origin.x, -origin.y);
			dest.Set(dest.x, -dest.y);
		}

		Debug.DrawLine(origin, dest);

		// y is already flipped above, so it is not flipped again here.
		Vector2 originTile = worldToTileVec(origin.x, origin.y, false);
		Vector2 destTile = worldToTileVec(dest.x, dest.y, false);
		int stopX = (int)originTile.x ;
		int stopY = (int)originTile.y ;

		int toX = (int)destTile.x;
		int toY = (int)destTile.y;

		int dx = (int)Mathf.Abs(destTile.x - originTile.x);
		int dy = (int)Mathf.Abs(destTile.y - originTile.y);
		
		int x = (int)originTile.x;
		int y = (int)originTile.y;
		int n = 1 + dx + dy;

		int x_inc = (toX > stopX) ? 1 : -1;
		int y_inc = (toY > stopY) ? 1 : -1;

		// error tracks which axis lags behind the line; doubling dx and dy after setting it keeps
		// every step in integer arithmetic.
		int error = dx - dy;
		dx *= 2;
		dy *= 2;

		for (; n > 0; --n)
		{
			ray.Add(getTile(x, y));

			if (error > 0)
			{
				x += x_inc;
				error -= dy;
			}
			else
			{
				y += y_inc;
				error += dx;
			}
		}
		
		return ray;
	}

	private List<AssemblyCSharp.Tile> LineCastBruteForce(Vector2 origin, Vector2 dest, bool worldY = false)
	{
		List<AssemblyCSharp.Tile> ray = new List<AssemblyCSharp.Tile>();

		if (worldY)
		{
			origin.Set(origin.x, -origin.y);
			dest.Set(dest.x, -dest.y);
		}

		Debug.DrawLine(origin, dest);

		Vector2 direction = new Vector2(dest.x - origin.x, dest.y - origin.y);
		Vector2 directionNormalized = direction.normalized;

		float steps = direction.magnitude;
		for (int i = 0; i < steps; i++)
		{
			Vector2 intersect = new Vector2(0, 0);

			float pct = i / steps;
			intersect = directionNormalized * (direction.magnitude * pct);
			intersect.Set(origin.x + intersect.x, origin.y + intersect.y);

			Debug.DrawLine(new Vector2(intersect.x - .5f, intersect.y - .5f), intersect, Color.red);
			Vector2 tileXY = worldToTileVec(intersect.x, intersect.y, true);

			setColor((int)tileXY.x, (int)tileXY.y, Color.blue);
		}
		return ray;
	}

	public void AutoTile(int tileID, bool reloop)
	{
		// The id is a flat map index here, so it is split using mapX columns: 23 with mapX 10
		// gives tile (3, 2).
		Vector2 tilePos = IDToVector(tileID, mapX, mapY);

		AutoTile((int) tilePos.x, (int) tilePos.y, reloop);
	}

	/// <summary>
	/// Picks a tile's variant from its four neighbours and stores it as type * 16 + mask. A
	/// neighbour counts when it has the same type or an autoTileOverlap entry pairs this type
	/// (tile1) with the neighbour's (tile2). The bits are up 1, right 2, down 4, left 8: a type 2
	/// tile matched above and to the left gets 2 * 16 + 9 = 41.
	/// </summary>
	public void AutoTile(int x, int y, bool reloop)
	{
		int tileType = -1;
		int value = getTileValue(x, y);

		if (value < 0)
		{

			tileType = -1;

		}
		else
		{
			tileType = idToType(value);
		}

		// Up is y - 1 because rows grow downward.
		AssemblyCSharp.Tile up = getTile(x, y - 1);
		AssemblyCSharp.Tile down = getTile(x, y + 1);

		AssemblyCSharp.Tile left = getTile(x - 1, y);
		AssemblyCSharp.Tile right = getTile(x + 1, y);

		List<AssemblyCSharp.Tile> neighbourTiles = new List<AssemblyCSharp.Tile>();
		neighbourTiles.Add(up);
		neighbourTiles.Add(down);
		neighbourTiles.Add(left);
		neighbourTiles.Add(right);

		int returnTile = 0;

		// A missing neighbour keeps type -1, so it counts as a match only for a cell whose own
		// value is negative.
		int upType  = -1;
		int downType = -1;
		int leftType = -1;
		int rightType = -1;

		if (up != null)
		{
			upType = idToType(up.ID);
		}

		if (down != null)
		{
			downType = idToType(down.ID);
		}

		if (left != null)
		{
			leftType = idToType(left.ID);
		}

		if (right != null)
		{
			rightType = idToType(right.ID);
		}

		bool upOverlap = false;
		bool downOverlap = false;
		bool leftOverlap = false;
		bool rightOverlap = false;

		foreach (TileOverlap tileOverlap in autoTileOverlap)
		{
			if (tileType == tileOverlap.tile1 && upType == tileOverlap.tile2)
			{
				upOverlap = true;
			}

			if (tileType == tileOverlap.tile1 && downType == tileOverlap.tile2)
			{
				downOverlap = true;
			}

			if (tileType == tileOverlap.tile1 && leftType == tileOverlap.tile2)
			{
				leftOverlap = true;
			}

			if (tileType == tileOverlap.tile1 && rightType == tileOverlap.tile2)
			{
				rightOverlap = true;
			}
		}

		if (upType == tileType || upOverlap == true)
		{
			returnTile += 1;
		}

		if (downType == tileType || downOverlap == true)
		{
			returnTile += 4;
		}

		if (leftType == tileType || leftOverlap == true)
		{
			returnTile += 8;
		}

		if (rightType == tileType || rightOverlap == true)
		{
			returnTile += 2;
		}

		// A cell with a negative value has type -1, so its result stays negative: with all four
		// neighbours missing it is 15 - 16 = -1.
		setTile(x, y, returnTile + tileType * 16);

		// Neighbours are redone with reloop false, so the update spreads one cell out and does not
		// recurse further.
		if (reloop == true)
		{
			autotileNeighbours(neighbourTiles);
		}
	}

	private void autotileNeighbours(List<AssemblyCSharp.Tile> tiles)
	{
		foreach (AssemblyCSharp.Tile t in tiles)
		{
			
			if (t == null)
			{
				continue;
			}

			AutoTile(t.xIndex, t.yIndex, false);
		}
	}

	private void autotileNeighbours(List<int> tiles)
	{
		Debug.Log("autoTileNeightborus int");
		foreach (int t in tiles)
		{
			AutoTile(t, false);
		}
	}

	/// <summary>
	/// Matches GetTileTupe: each type spans 16 consecutive values.
	/// </summary>
	private int idToType(float id)
	{
				
		return (int) Mathf.Floor((id / 16));
	}

	public void clear()
	{
		clearChunks();

		DestroyImmediate(colliderHolder);

		if (colliders != null)
		{
			foreach (GameObject go in colliders)
			{
				DestroyImmediate(go);
			}
		}

		colliders = null;

		Debug.Log("destroyed everything");
	}

	public void clearColor()
	{
		foreach (AssemblyCSharp.ChunkCollection i in chunkStorage)
		{
			foreach (Chunk j in i)
			{
				j.clearColor();
			}
		}
	}

	/// <summary>
	/// Walks the current chunk range and destroys each chunk's object, then drops the storage so
	/// the next Build creates it fresh.
	/// </summary>
	public void clearChunks()
	{
		if (chunkStorage == null)
			return;

		for (int x = NegativeChunkCollumns; x < chunkCollumns; x++)
		{
			for (int y = NegativeChunkRows; y < chunkRows; y++)
			{
				Chunk chunk = chunkStorage[x, y];
				Debug.Log("trying to destroy chunk [" + x + " , " + y + " ] of total [" + chunkStorage.Length + " , ");
				Debug.Log("! destroying chunk : " + chunk);
				
				if (chunk != null)
					DestroyImmediate(chunk.gameObject);
			}
		}

		chunkStorage = null;
		
	}

	/// <summary>
	/// Handles only flat indices from 0 to mapX * mapY - 1 and returns -1 for any other.
	/// </summary>
	public int getTile(int index)
	{
		if (index >= (mapX * mapY) || index < 0)
		{
			return (-1);
		}

		Chunk chunk = getChunkForTile(index);

		Vector2 vectorIndex = indexToVector(index);

		int localX = ((int) vectorIndex.x) - chunk.xID * chunkSize;
		int localY = ((int) vectorIndex.y) - chunk.yID * chunkSize;

		return chunk.getTile(localX, localY);
	}

	/// <summary>
	/// Bounds start at 0 rather than startX or startY, so tiles in negative chunks read as -1 here,
	/// while getTile(tx, ty) below can reach them.
	/// </summary>
	public int getTileValue(int tx, int ty)
	{
		if (tx < 0 || tx >= mapX || ty < 0 || ty >= mapY)
		{
			return (-1);
		}


		Chunk chunk = getChunkForTile(tx, ty);

		if (chunk == null)
		{
			return (-1);
		}

		int localX = tx - chunk.xID * chunkSize;
		int localY = ty - chunk.yID * chunkSize;

		return chunk.getTile(localX, localY);
	}


	public AssemblyCSharp.Tile getTile(int tx, int ty)
	{
		// Checks against startX and startY, so tiles in negative chunks are reachable here.
		if (tx < startX || tx >= mapX || ty < startY || ty >= mapY)
		{
			return null;
		}

		
		Chunk chunk = getChunkForTile(tx, ty);

		if (chunk == null)
		{
			return null;
		}

		int localX = tx - chunk.xID * chunkSize;
		int localY = ty - chunk.yID * chunkSize;

		return chunk.getTileObj(localX, localY);
	}

	public AssemblyCSharp.Tile worldToTile(float worldX, float worldY, bool invertY = false )
	{
		Vector2 tile = worldToTileVec(worldX, worldY, invertY);
		return getTile((int) tile.x, (int) tile.y);
	}

	/// <summary>
	/// Returns the index of the tile under the world coordinates, tileMeshSize units a tile.
	/// </summary>
	public Vector2 worldToTileVec(float worldX, float worldY, bool invertY)
	{
		
		if (invertY)
		{
			worldY = worldY * (-1);
		}

		
			return new Vector2(Mathf.Floor((worldX / tileMeshSize)),
			                   Mathf.Floor((worldY / tileMeshSize)));

	}

	/// <summary>
	/// Centring happens before the flip: tile (2, 1), size 1, with both options gives (2.5, -1.5).
	/// </summary>
	public Vector2 tileToWorld(int tileX , int tileY, bool center = false, bool invertY = false)
	{
		Vector2 world = new Vector2(tileX * tileMeshSize, tileY * tileMeshSize);

		if (center)
		{
			world.Set(world.x + tileMeshSize / 2, world.y + tileMeshSize / 2);
		}

		if (invertY)
		{
			world.y *= -1;
		}

		return world;
	}

	public int getTileIndex(int tx, int ty)
	{
		return (ty * mapX + tx);
	}

	public int getTileType(int tx, int ty)
	{
		return Mathf.FloorToInt((getTileValue(tx, ty) / 16f));
	}

	public Vector2 IDToVector(int selectedTileID, int collumns = 16, int rows = 16)
	{
		return new Vector2(Mathf.Floor(selectedTileID % collumns), Mathf.Floor(selectedTileID / collumns));
	}

	public Vector2 indexToVector(int index)
	{
		int y = Mathf.FloorToInt((index / mapX));
		int x = index - y * mapX;
		
		return new Vector2(x,y);
	}

	public int VectorToIndex(Vector2 vector)
	{
		return ((int) ((vector.y * mapX) + vector.x));
	}

	public int VectorToID(Vector2 vector, int sheetX, int sheetY)
	{
		return ((int) ((vector.y * sheetX) + vector.x));
	}

	/// <summary>
	/// Returns null for a column outside the chunk range, a row at or past that column's length, or
	/// an empty slot.
	/// </summary>
	public Chunk getChunk(int chunkX, int chunkY)
	{
		if (chunkX >= (chunkCollumns) || chunkX < NegativeChunkCollumns)
		{
			return null;
		}

		if (chunkY >= chunkStorage[chunkX].Length)
		{
			return null;
		}

		if (chunkStorage[chunkX, chunkY] == null)
		{
			
			return null;
		}
		
		
		return chunkStorage[chunkX,chunkY];
	}

	public void setColor(int tileX, int tileY, Color color, bool rebuild = false)
	{
		getTile(tileX, tileY).color = color;
		// Only marks the chunk dirty; the new color is not drawn here.
		if (rebuild)
		{
			Chunk chunk = getChunkForTile(tileX, tileY);
			chunk.dirty = true;
		}
	}

	public void setColors(int tileX, int tileY, Color[] colors, bool rebuild = false)
	{
		Chunk chunk = getChunkForTile(tileX, tileY);

		chunk.setColor(tileX, tileY, colors, rebuild);
	}
}
