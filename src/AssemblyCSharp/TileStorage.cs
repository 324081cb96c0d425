/*
 * Holds the settings a tile map shares (material, sorting, tile size, map size, chunk size) and
 * derives chunk counts and index conversions from them. Tiles are stored row-major with mapX tiles
 * per row. In play, Update draws the map outline from the origin to (mapX, -mapY), so rows grow
 * downward in world space.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AssemblyCSharp
{
	public class TileStorage : ManlyBehaviour
	{

		[Header("sorting")]
		public int sortingOrder;

		public Material tileMaterial;

		public int layerID = 0;
		public int extrude = 0;

		[Header("generate")]
		public int startX;

		public int startY;

		[Header("tile size")]
		public int tileSize = 16;

		public float tileMeshSize = 1f;

		[Header("map size")]
		public int mapX = 10;

		public int mapY = 10;

		public int chunkSize = 10;

		public string sortingLayer = "Default";

		protected Rect bounds = new Rect();

		public List<TileOverlap> autoTileOverlap = new List<TileOverlap>();

		public float chunkWorldSize
		{
			get
			{
				return chunkSize * tileMeshSize;
			}
		}

		/// <summary>
		/// Pixel size of a tile with extrude pixels added on both sides: tileSize 16 with extrude 1
		/// gives 18.
		/// </summary>
		public int extrudedTileSize
		{
			get
			{
				return tileSize + extrude * 2;
			}
		}

		/// <summary>
		/// A partial chunk counts as a whole one: mapX 25 with chunkSize 10 gives 3 columns.
		/// </summary>
		public int chunkCollumns
		{
			get
			{
				return Mathf.CeilToInt(((float)mapX / chunkSize));
			}
		}

		public int chunkRows
		{
			get
			{
				return Mathf.CeilToInt(((float)mapY / chunkSize));
			}
		}

		/// <summary>
		/// Integer division truncates toward zero before the rounding, so startX -15 with chunkSize
		/// 10 gives -1.
		/// </summary>
		public int NegativeChunkCollumns
		{
			get
			{
				return Mathf.CeilToInt((startX / chunkSize));
			}
		}

		public int NegativeChunkRows
		{
			get
			{
				return Mathf.CeilToInt((startY / chunkSize));
			}
		}

		protected virtual void Start()
		{
		}

		protected override void Update()
		{
			Debug.DrawLine(new Vector3(0, 0), new Vector3(mapX, 0), Color.red);
			Debug.DrawLine(new Vector3(0, -mapY), new Vector3(mapX, -mapY), Color.red);

			Debug.DrawLine(new Vector3(0, 0), new Vector3(0, -mapY), Color.red);
			Debug.DrawLine(new Vector3(mapX, 0), new Vector3(mapX, -mapY), Color.red);
		}

		public virtual void placeColliders()
		{
		}

		/// <summary>
		/// Each type spans 16 consecutive values, so 37 gives type 2.
		/// </summary>
		public static int GetTileTupe(int tileValue)
		{
			return (Mathf.FloorToInt((tileValue / 16)));
		}

		public Vector2 IDToVector(int selectedTileID, int collumns = 16, int rows = 16)
		{
			return new Vector2(Mathf.Floor(selectedTileID % collumns), Mathf.Floor(selectedTileID / collumns));
		}

		/// <summary>
		/// Row-major with mapX tiles per row: index 23 with mapX 10 gives (3, 2); VectorToIndex
		/// maps it back to 23.
		/// </summary>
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
	}
}
