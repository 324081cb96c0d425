using UnityEngine;
using System.Collections.Generic;
namespace AssemblyCSharp
{
	/// <summary>
	/// Runs in edit mode too, so Update draws the map bounds in the editor and layers can be built
	/// without entering play mode.
	/// </summary>
	[ExecuteInEditMode]
	public class Tilegrid : TileStorage
	{
	    /// <summary>
	    /// Each layer owns its own tiles, chunks and colliders; most methods here index this list
	    /// by layer number and pass the call straight through.
	    /// </summary>
	    public List<TileLayer> tileLayers;
		public GameObject colliderHolder;
		public PhysicsMaterial2D colliderMaterial;
	    public GameObject[] colliders;

	    /// <summary>
	    /// Kept equal to tileLayers.Count by addLayer and removeLayer; Init builds this many layers
	    /// from scratch.
	    /// </summary>
	    public int layers = 1;

	    public void Init()
	    {
	        // Replaces any existing list, so layers held before Init are dropped from the list
	        // without being destroyed.
	        tileLayers = new List<TileLayer>();
            int count = layers;
            for (int i = 0; i < count; i++)
                addLayer();
        }

		public virtual TileLayer addLayer()
		{
			if (tileLayers == null)
            {
				tileLayers = new List<TileLayer>();
            }

            // The name and ID are the new layer's index in the list.
            GameObject layer = new GameObject("layer " + tileLayers.Count);
            TileLayer component = layer.AddComponent<TileLayer>();
            // Layer ID and sorting order start equal, but setLayerValuesFromTilegrid below
            // overwrites sortingOrder with the grid's own value.
            component.layerID = component.sortingOrder= tileLayers.Count;
            layer.transform.SetParent(this.transform);
            component.tilegrid = this;
		    tileLayers.Add(component);
            // Copies the grid's shared settings into the new layer; must run before the layer is
            // built so it uses the right size and material.
            setLayerValuesFromTilegrid(component);
            // Resync the count with the list after adding.
            layers = tileLayers.Count;
            return component;
        }

        protected virtual void setLayerValuesFromTilegrid(TileLayer layer)
        {
            layer.tileMaterial = tileMaterial;
            layer.tileMeshSize = tileMeshSize;
            layer.tileSize = tileSize;
            layer.chunkSize = chunkSize;
            layer.mapX = mapX;
            layer.mapY = mapY;
            layer.sortingLayer = sortingLayer;
            layer.sortingOrder = sortingOrder;
			layer.colliderMaterial = colliderMaterial;
        }

        public void removeLayer()
        {
            // Removes the last layer; with an empty list this index becomes -1 and the access
            // below throws.
            layers = tileLayers.Count - 1;
            // DestroyImmediate is used in the editor because Destroy is deferred and not allowed
            // outside play mode.
            if(Application.isEditor)
                DestroyImmediate(tileLayers[layers].gameObject);
            else
                Destroy(tileLayers[layers].gameObject);
            tileLayers.RemoveAt(layers);
            // Shrinks the list's backing store to the new count.
            tileLayers.Capacity = layers;
        }

        protected virtual void Update()
        {
            // Draws the map outline with the top edge at y = 0 and the map extending downward to
            // -mapY.
            Debug.DrawLine(new Vector3(0, 0), new Vector3(mapX, 0), Color.red);
            Debug.DrawLine(new Vector3(0, -mapY), new Vector3(mapX, -mapY), Color.red);
            Debug.DrawLine(new Vector3(0, 0), new Vector3(0, -mapY), Color.red);
            Debug.DrawLine(new Vector3(mapX, 0), new Vector3(mapX, -mapY), Color.red);
        }

		public List<Tile> FloodFill(int layer, int tileX, int tileY, bool useTileType = false)
		{
			return tileLayers [layer].FloodFill (tileX, tileY, useTileType);
		}

		public List<Tile> FloodFillTile(int layer, int tileX, int tileY, int tileID, bool solid, bool autoTile = true, bool floodType = false)
		{
			return tileLayers [layer].FloodFillTile (tileX, tileY, tileID, solid, autoTile, floodType);
		}

		public void setAll(int sheetIndex, int layer)
		{            
			tileLayers [layer].setAll (sheetIndex);
		}

		/// <summary>
		/// Clears the tiles in teh layer.
		/// </summary>
		/// <param name="layer">Layer.</param>
		public void clearTiles(int layer)
		{
			tileLayers [layer].clearTiles (); 
		}

        public void Build(int layer, bool autoTile = false)
        {
            // Lazily creates the layers if none exist, so Build can be called on a fresh grid.
            if (tileLayers == null || tileLayers.Count == 0)
            {
				Init ();
            }
            tileLayers[layer].Build(autoTile);
        }

        public void Build(bool autoTile = false)
        {
            // Loops over the layers field, not the list count; the two must agree or this indexes
            // past the list.
            for (int i = 0; i < layers; i++)
            {
                Build(i, autoTile);
            }
        }

		/// <summary>
		/// Rebuilds colliders for layer 0 only, destroying any previous ones first.
		/// </summary>
		public override void placeColliders()
		{
			int tX = 0;
			int tY = 0;
            // The colliders live in layer 0; right after destroyColliders there are none.
            if (tileLayers[0].colliders != null)
                foreach (GameObject g in tileLayers[0].colliders)
                    DestroyImmediate(g);
            // One slot per tile, indexed as y * mapX + x.
            tileLayers[0].colliders = new GameObject[mapX * mapY];
            // Tiles with a negative value are treated as empty.
            for (tY = 0; tY < mapY; tY++)
                for (tX = 0; tX < mapX; tX++)
                    if (getTileValue(0, tX, tY) >= 0 && tX >= 0 && tX < mapX && tY >= 0 && tY < mapY && tileLayers[0].colliders[tY * mapX + tX] == null)
						setCollider(0, tX, tY, true);
		}

		/// <summary>
		/// Sets the collider for the layer.
		/// </summary>
		/// <returns>The collider.</returns>
		/// <param name="layer">Layer.</param>
		/// <param name="tileX">Tile x.</param>
		/// <param name="tileY">Tile y.</param>
		/// <param name="val">If set to <c>true</c> val.</param>
		/// <param name="cloud">If set to <c>true</c> cloud.</param>
		public virtual GameObject setCollider(int layer, int tileX, int tileY, bool val, bool cloud = false)
		{
			return tileLayers [layer].setCollider (tileX, tileY, val, cloud);
		}

        public void destroyColliders()
        {
            // Destroys each layer's holder object, and with it any collider objects parented under it.
            foreach (TileLayer layer in tileLayers)
                layer.destroyColliders();
        }

		public bool hasCollider(int l, int tileX, int tileY)
		{
			// Uses this grid's mapX for the stride, so the layer's collider array must use the
			// same width.
			if (tileLayers [l].colliders [tileY * mapX + tileX] != null)
				return true;
			else
				return false;
		}

		public GameObject getCollider(int l, int tileX, int tileY)
		{
			return tileLayers [l].colliders [tileY * mapX + tileX];
		}

		/// <summary>
		/// Sets the tile from the provided spritesheet index.
		/// </summary>
		/// <returns>The tile.</returns>
		/// <param name="layer">Layer.</param>
		/// <param name="tileX">Tile x.</param>
		/// <param name="tileY">Tile y.</param>
		/// <param name="indexX">Index x.</param>
		/// <param name="indexY">Index y.</param>
		/// <param name="build">If set to <c>true</c> build.</param>
		/// <param name="autoTile">If set to <c>true</c> auto tile.</param>
		public Tile setTile(int layer, int tileX, int tileY, int indexX, int indexY, bool build = false, bool autoTile = false)
		{
			return tileLayers [layer].setTile (tileX, tileY, indexX, indexY, build, autoTile);
		}

		/// <summary>
		/// Sets the tile from the provided spritesheet index
		/// </summary>
		/// <returns>The tile.</returns>
		/// <param name="layer">Layer.</param>
		/// <param name="tileX">Tile x.</param>
		/// <param name="tileY">Tile y.</param>
		/// <param name="id">Id.</param>
		/// <param name="build">If set to <c>true</c> build.</param>
		/// <param name="autoTile">If set to <c>true</c> auto tile.</param>
		public Tile setTile(int layer, int tileX, int tileY, int id, bool build = false, bool autoTile = false)
		{
			return tileLayers [layer].setTile (tileX, tileY, id, build, autoTile);
		}

		/// <summary>
		/// Lines the cast.
		/// </summary>
		/// <returns>The cast.</returns>
		/// <param name="layer">Layer.</param>
		/// <param name="origin">Origin.</param>
		/// <param name="dest">Destination.</param>
		/// <param name="worldY">If set to <c>true</c> world y.</param>
		public List<Tile> LineCast(int layer, Vector2 origin, Vector2 dest, bool worldY = false)
		{
			return tileLayers [layer].LineCast (origin, dest, worldY);
		}

		/// <summary>
		/// Converts the id to type.
		/// </summary>
		/// <returns>The to type.</returns>
		/// <param name="id">Identifier.</param>
		int idToType(float id)
		{
			// Sheets are 16 tiles wide, so id 37 gives type 2.
			return (int)Mathf.Floor(id / 16);
		}

        /// <summary>
        /// Clear all tiles in the entire layer.
        /// </summary>
        public void clear(int layer)
        {
			tileLayers [layer].clear ();
		}

        /// <summary>
        /// Clears layer mega-mesh color.
        /// </summary>
        /// <param name="layer">Layer.</param>
        public void clearColor(int layer)
        {
            tileLayers[layer].clearColor();
        }

        /// <summary>
        /// Clears layer chunk mesh color.
        /// </summary>
        /// <param name="layer">Layer.</param>
        public void clearChunks(int layer)
        {
            tileLayers[layer].clearChunks();
        }

		/// <summary>
		/// Gets the tile id at a given index.
		/// </summary>
		/// <returns>The tile.</returns>
		/// <param name="layer">Layer.</param>
		/// <param name="index">Index.</param>
		public int getTile(int layer, int index)
		{
			return tileLayers [layer].getTile (index);
		}

        public int getTileValue(int layer, int tx, int ty)
        {
            return tileLayers[layer].getTileValue(tx, ty);
        }

        public Tile getTile(int layer, int tx , int ty)
        {
            return tileLayers[layer].getTile(tx, ty);
        }

		/// <summary>
		/// Converts a world position to tile position.
		/// </summary>
		/// <returns>The to tile.</returns>
		/// <param name="layer">Layer.</param>
		/// <param name="worldX">World x.</param>
		/// <param name="worldY">World y.</param>
		/// <param name="invertY">If set to <c>true</c> invert y.</param>
        public Tile worldToTile(int layer, float worldX, float worldY, bool invertY = false)
        {
			return tileLayers[layer].worldToTile (worldX, worldY, invertY);
        }

        /// <summary>
        /// Converts a world position to tile position and returns a Vector2.
        /// </summary>
        /// <returns>The to tile vector.</returns>
        /// <param name="layer">Layer.</param>
        /// <param name="worldX">World x.</param>
        /// <param name="worldY">World y.</param>
        /// <param name="invertY">If set to <c>true</c> invert y.</param>
        public Vector2 worldToTileVec(int layer, float worldX, float worldY, bool invertY)
        {
			return tileLayers[layer].worldToTileVec(worldX, worldY, invertY);
		}

        /// <summary>
        /// Converts a tile position to world position
        /// </summary>
        /// <returns>The to world.</returns>
        /// <param name="layer">Layer.</param>
        /// <param name="tileX">Tile x.</param>
        /// <param name="tileY">Tile y.</param>
        /// <param name="center">If set to <c>true</c> center.</param>
        /// <param name="invertY">If set to <c>true</c> invert y.</param>
        public Vector2 tileToWorld(int layer, int tileX, int tileY, bool center = false, bool invertY = false)
        {
			return tileLayers[layer].tileToWorld(tileX, tileY, center, invertY);
		}

		public int getTileIndex(int tx, int ty)
		{
			// Row-major index; for mapX = 20, tile (3, 2) is 43.
			return ty * mapX + tx;
		}

		/// <summary>
		/// Gets a list of tiles in a a rect.
		/// </summary>
		/// <returns>The tiles in rect.</returns>
		/// <param name="layer">Layer.</param>
		/// <param name="rect">Rect.</param>
		public List<Tile> getTilesInRect(int layer, Rect rect)
		{
			return tileLayers [layer].getTilesInRect (rect);
		}

		/// <summary>
		/// Gets the tile type in a layer at tile xy
		/// </summary>
		/// <returns>The tile type.</returns>
		/// <param name="layer">Layer.</param>
		/// <param name="tx">Tx.</param>
		/// <param name="ty">Ty.</param>
		public int getTileType(int layer, int tx, int ty)
		{
			return tileLayers[layer].getTileType(tx, ty);
		}

		/// <summary>
		/// Gets the chunk of a layer at xy
		/// </summary>
		/// <returns>The chunk.</returns>
		/// <param name="layer">Layer.</param>
		/// <param name="chunkX">Chunk x.</param>
		/// <param name="chunkY">Chunk y.</param>
        public Chunk getChunk(int layer, int chunkX, int chunkY)
        {
            return tileLayers[layer].getChunk(chunkX, chunkY);
        }

        /// <summary>
        /// Sets the color of a tile at xy in layer to color, accepts alpha for transparency.
        /// Tile colors also have to be enabled in the layer for this to work.
        /// </summary>
        /// <param name="layer">Layer.</param>
        /// <param name="tileX">Tile x.</param>
        /// <param name="tileY">Tile y.</param>
        /// <param name="color">Color.</param>
        /// <param name="rebuild">If set to <c>true</c> rebuild.</param>
        public void setColor(int layer, int tileX, int tileY, Color color, bool rebuild = false)
        {
			tileLayers[layer].setColor(tileX, tileY, color, rebuild);
        }

        /// <summary>
        /// Sets the colors of a tile at xy in layer to colors in an array, accepts alpha for transparency.
        /// array index 0 = bottoLeft, 1 = bottomRight, 2 = topRight, 3 = topLeft
        /// Tile colors also have to be enabled in the layer for this to work.
        /// </summary>
        /// <param name="layer">Layer.</param>
        /// <param name="tileX">Tile x.</param>
        /// <param name="tileY">Tile y.</param>
        /// <param name="colors">Colors.</param>
        /// <param name="rebuild">If set to <c>true</c> rebuild.</param>
        public void setColors(int layer, int tileX, int tileY, Color[] colors, bool rebuild = false)
        {
            tileLayers[layer].setColors(tileX, tileY, colors, rebuild);
        }

        //------ Static Util-------//
        /// <summary>
        /// Gets the UVS of the texture for a given tile. Only works if the texture is square.
        /// Note: Tile index is specified as y * 16 + x
        /// The Tile tile grid starts top-left, but the UVs start bottom left.
        /// </summary>
        /// <returns>The ur vs.</returns>
        /// <param name="tile">Tile.</param>
        /// <param name="texture">Texture.</param>
        public Vector2[] GetUVs(int tile, Texture texture)
        {
            return Tilegrid.GetUVs(tile, texture, extrudedTileSize, extrude);
        }

        /// <summary>
        /// Gets the UV's of the sheet for a given tile index
        /// </summary>
        /// <returns>The UV's.</returns>
        /// <param name="tile">Tile.</param>
        /// <param name="texture">Texture.</param>
        public static Vector2[] GetUVs(int tile, Texture texture, int tileSize, int extrude = 0)
        {
            Vector2[] coords = new Vector2[4];
            // Number of tiles across the texture; integer division, so a 256 px texture with 16 px
            // tiles gives 16 and a step of 1/16.
            float shiftFactor = texture.width / tileSize;
            shiftFactor = 1 / shiftFactor;
            int tileLocation = tile;
            // Tile index is y * 16 + x, so tile 37 is row 2, column 5 regardless of the actual
            // sheet width.
            int posY = Mathf.FloorToInt((tileLocation / 16));
            int posX = Mathf.FloorToInt((tileLocation - posY * 16));
            float onePixel = 1.0f / texture.width;
            float saveExtrude = onePixel * extrude;
            float tX = (posX) * shiftFactor;
            float tXn = (posX) * shiftFactor + shiftFactor;
            // Sheet rows count down from the top, UVs count up from the bottom, hence 1 minus the
            // offset.
            float tY = 1 - (posY) * shiftFactor;
            float tYn = 1 - (posY * shiftFactor + shiftFactor);
            // Insets each corner by the extrude plus a fifth of a pixel so neighbouring tiles
            // don't bleed in through filtering.
            saveExtrude += (onePixel * 0.2f);
            // Corner order is bottom-left, bottom-right, top-right, top-left.
            coords[0] = new Vector2(tX + saveExtrude, tYn + saveExtrude);
            coords[1] = new Vector2(tXn - saveExtrude, tYn + saveExtrude);
            coords[2] = new Vector2(tXn - saveExtrude, tY - saveExtrude);
            coords[3] = new Vector2(tX + saveExtrude, tY - saveExtrude);
            return coords;
        }

        /// <summary>
        /// Returns the x and y position in the spritesheet from an index
        /// </summary>
        /// <returns>The to vector.</returns>
        /// <param name="selectedTileID">Selected tile I.</param>
        /// <param name="collumns">Collumns.</param>
        /// <param name="rows">Rows.</param>
        public Vector2 indexToVector(int selectedTileID, int collumns = 16, int rows = 16)
        {
			// Integer % and / already truncate, so Floor only converts; rows is not used.
			return new Vector2 (Mathf.Floor (selectedTileID % collumns), Mathf.Floor (selectedTileID / collumns));
		}

        /// <summary>
        /// Returns tilegrid index from the coords given by indexToVector()
        /// </summary>
        /// <returns>The to index.</returns>
        /// <param name="vector">Vector.</param>
        public int VectorToIndex(Vector2 vector)
        {
			// Uses the map width, not the sheet column count, so it only inverts indexToVector
			// when both are equal.
			return (int)(vector.y * mapX) + (int)vector.x;
		}
	}

}
