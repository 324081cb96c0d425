/*
 * Tests the tile grid and the path terrain. Grid builds a 25-column Tilegrid in 10-tile chunks on
 * a shared 256 px sheet, and the tile tests set, read, auto-tile, flood fill, cast and colour
 * tiles, place colliders and grow chunk storage. Rails builds a GeekTerrainGroup with a rail layer
 * that uses an edge collider and a dirt layer that does not, both sharing one terrain data; the
 * path tests check that group points mirror into the layers and that layers build quads and
 * colliders. Grid calls Init before Build.
 */
using System.Collections.Generic;
using System.Linq;
using AssemblyCSharp;
using TalteNix;
using UnityEngine;
using Xunit;

public class TileTerrainTests : EngineTest
{
	/// <summary>
	/// A 256 px texture with 16 px tiles gives 16 tiles per row, so each tile's UV rect is 1/16
	/// wide, as the UV checks below assume.
	/// </summary>
	static readonly Material sheet = new Material(Shader.Find("Sprites/Default")) { mainTexture = new Texture2D(256, 256) };

	static Tilegrid Grid(int layers = 1, int mapY = 20)
	{
		Tilegrid grid = new GameObject("grid").AddComponent<Tilegrid>();
		grid.tileMaterial = sheet;
		grid.mapX = 25;
		grid.mapY = mapY;
		// 25 columns in chunks of 10 need 3 chunk columns, and the last one is half used.
		grid.chunkSize = 10;
		grid.layers = layers;
		grid.Init();
		grid.Build();
		return grid;
	}

	// Tile grid
	[Fact]
	public void GridMakesNumberedLayersAndRemovesThem()
	{
		// Layers are named and numbered by index; addLayer appends the next ID, and removeLayer
		// drops the last layer, whose object is gone by the next frame.
		Tilegrid grid = Grid(3);
		Assert.Equal(new[] { "layer 0", "layer 1", "layer 2" }, grid.tileLayers.Select(l => l.name));
		Assert.Equal(new[] { 0, 1, 2 }, grid.tileLayers.Select(l => l.layerID));
		TileLayer added = grid.addLayer();
		Assert.Equal(3, added.layerID);
		Assert.Equal(4, grid.layers);
		grid.removeLayer();
		StandIn.Frame();
		Assert.Equal(3, grid.layers);
		Assert.True(added == null);
	}

	[Fact]
	public void TilesLandInTheirChunksAndBuildMeshes()
	{
		Tilegrid grid = Grid();
		TileLayer layer = grid.tileLayers[0];
		Assert.Equal(3, layer.chunkCollumns);
		// The tile at (22, 5) is also found by its flat index 5 * 25 + 22 = 147.
		Tile tile = grid.setTile(0, 22, 5, 37, true);
		Assert.Equal(22, tile.xIndex);
		Assert.Equal(37, grid.getTileValue(0, 22, 5));
		Assert.Same(tile, grid.getTile(0, 22, 5));
		Assert.Equal(37, grid.getTile(0, 5 * 25 + 22));
		// Value 37 has type 2, as integer 37 / 16 gives; column 30 is outside the 25-wide map, so
		// its value and type both read -1.
		Assert.Equal(2, grid.getTileType(0, 22, 5));
		Assert.Equal(-1, grid.getTileValue(0, 30, 5));
		Assert.Equal(-1, grid.getTileType(0, 30, 5));
		// A partial chunk row holds tiles too.
		Assert.Equal(22, Grid(1, 25).setTile(0, 3, 22, 7, true).yIndex);

		// Chunk (2, 0) covers columns 20 to 29 and rows 0 to 9.
		Chunk chunk = grid.getChunk(0, 2, 0);
		layer.sortingOrder = 5;
		layer.Build();
		Assert.Equal(5, chunk.GetComponent<MeshRenderer>().sortingOrder);
		// Of the chunk's 100 slots only (22, 5) is set, so 99 are empty; VectorToIndex is y * 10 +
		// x, so (3, 5) gives 53.
		Assert.Equal(99, chunk.emptyTiles);
		Assert.Equal(53, chunk.VectorToIndex(new Vector2(3, 5)));
		StandIn.Frame();
		Mesh mesh = chunk.GetComponent<MeshFilter>().mesh;
		Assert.Equal(4, mesh.vertices.Length);
		// The only quad starts at the tile's local spot (22 - 20, -5), with rows running downward
		// as negative y.
		Assert.Equal(new Vector3(2, -5, 0), mesh.vertices[0]);
		Vector2[] uvs = grid.GetUVs(37, sheet.mainTexture);
		Assert.Equal(uvs[3], mesh.uv[0]);
		// Value 37 is column 5, row 2 of the 16-wide sheet; UVs are inset by 0.2 px of 256, so u =
		// 5/16 + 0.2/256 and v = 1 - 3/16 + 0.2/256, the bottom of row 2 counted from the top.
		Assert.Equal(5 / 16f + 0.2f / 256, uvs[0].x, 5);
		Assert.Equal(1 - 3 / 16f + 0.2f / 256, uvs[0].y, 5);

		grid.setTile(0, 22, 5, -1, -1);
		Assert.Equal(-1, grid.getTileValue(0, 22, 5));
		// setAll fills layer 0 with value 3, leaving no empty slot in the chunk.
		grid.setAll(3, 0);
		Assert.Equal(0, chunk.emptyTiles);
		Assert.Equal(new[] { 21, 15 }, new[] { grid.getTile(0, 21, 15).xIndex, grid.getTile(0, 21, 15).yIndex });
		grid.clearTiles(0);
		grid.Build(0);
		Assert.Equal(-1, grid.getTileValue(0, 0, 0));

		// tileToWorld adds 0.5 to centre the tile and negates y, so (3, 2) maps to (3.5, -2.5);
		// worldToTileVec reverses that, and with tileMeshSize 2 the world coordinates are halved
		// first.
		Assert.Equal(new Vector2(3.5f, -2.5f), grid.tileToWorld(0, 3, 2, true, true));
		Assert.Equal(new Vector2(3, 2), grid.worldToTileVec(0, 3.7f, -2.2f, true));
		layer.tileMeshSize = 2;
		Assert.Equal(new Vector2(3, 2), grid.worldToTileVec(0, 7.4f, -4.2f, true));
		layer.tileMeshSize = 1;
		layer.setTile(1, 1, 3);
		GameObject oldCollider = layer.setCollider(1, 1, true);
		// A chunk at column 3 widens the layer to 4 chunk columns, mapX 40, so column 35 can now
		// hold a tile.
		Chunk grown = layer.addChunk(3, 0, true);
		Assert.Equal(40, layer.mapX);
		Assert.Same(grown, layer.getChunk(3, 0));
		layer.Build();
		Assert.NotNull(layer.getChunk(3, 1));
		Assert.Equal(35, layer.setTile(35, 1, 3, false).xIndex);
		// Growing resets the collider slots, and the old collider goes with them.
		Assert.True(oldCollider == null);
		// Widening the negative side keeps the rows its columns hold.
		ChunkStorage storage = new ChunkStorage(-1, 0, 1, 3);
		storage[-1, 2] = grown;
		storage.resize(-2, 1);
		Assert.Same(grown, storage[-1, 2]);

		Chunk edge = layer.addChunk(4, 0);
		// A chunk at row -1 extends the layer upward and moves startY to -10; clear destroys every
		// chunk, and a second clear on the emptied layer still runs without error.
		Chunk above = layer.addChunk(0, -1);
		Assert.Same(above, layer.getChunk(0, -1));
		Assert.Equal(-10, layer.startY);
		layer.clear();
		layer.clear();
		Assert.True(edge == null && grown == null && above == null);
	}

	[Fact]
	public void AutoTilePicksVariantsFromItsNeighbours()
	{
		Tilegrid grid = Grid();
		// A same-type neighbour on the left adds 8 and one on the right adds 2, and the neighbours
		// update too: (1, 1) gains 2 and (3, 1) gains 8.
		grid.setTile(0, 1, 1, 16);
		grid.setTile(0, 3, 1, 16);
		grid.setTile(0, 2, 0, 32);
		grid.setTile(0, 2, 1, 16, false, true);
		Assert.Equal(16 + 8 + 2, grid.getTileValue(0, 2, 1));
		Assert.Equal(16 + 2, grid.getTileValue(0, 1, 1));
		Assert.Equal(16 + 8, grid.getTileValue(0, 3, 1));
		// The 32 above (2, 1) is another type and adds nothing until autoTileOverlap pairs types 1
		// and 2, which adds 1.
		Assert.Equal(32, grid.getTileValue(0, 2, 0));
		grid.tileLayers[0].autoTileOverlap.Add(new TileOverlap { tile1 = 1, tile2 = 2 });
		grid.tileLayers[0].AutoTile(2, 1, false);
		Assert.Equal(16 + 8 + 2 + 1, grid.getTileValue(0, 2, 1));
	}

	[Fact]
	public void FloodFillCastsRectsCollidersAndColours()
	{
		Tilegrid grid = Grid();
		grid.setAll(3, 0);
		// Column 4 of value 5 splits the map, so the fill from (0, 0) turns the 4 x 20 = 80 tiles
		// on its left to 20.
		for (int y = 0; y < 20; y++) grid.setTile(0, 4, y, 5);
		List<Tile> filled = grid.FloodFillTile(0, 0, 0, 20, true, false);
		Assert.Equal(80, filled.Count);
		Assert.Equal(20, grid.getTileValue(0, 3, 19));
		Assert.Equal(3, grid.getTileValue(0, 5, 0));
		// The fill's collider flag gave colliders to its tiles only; the tiles right of column 4
		// have none, and the collider at (0, 0) has an edge of 5 points.
		Assert.True(grid.hasCollider(0, 3, 19));
		Assert.False(grid.hasCollider(0, 5, 0));
		Assert.Equal(5, grid.getCollider(0, 0, 0).GetComponent<EdgeCollider2D>().points.Length);
		// As a query the fill leaves the map as it is; by type, 5 and 3 are both type 0.
		Assert.Equal(400, grid.FloodFill(0, 5, 0).Count);
		Assert.Equal(3, grid.getTileValue(0, 5, 0));
		Assert.Equal(420, grid.FloodFill(0, 5, 0, true).Count);

		// LineCast returns the crossed tiles in order, and the diagonal to (2, 1) crosses 4; with
		// the world flag y is negated, so (0, -2) to (3, -3) matches the tile cast (0, 2) to (3,
		// 3).
		Assert.Equal(new[] { 0, 1, 2, 3 }, grid.LineCast(0, new Vector2(0, 0), new Vector2(3, 0)).Select(t => t.xIndex));
		Assert.Equal(4, grid.LineCast(0, new Vector2(0, 0), new Vector2(2, 1)).Count);
		Assert.Equal(grid.LineCast(0, new Vector2(0, 2), new Vector2(3, 3)), grid.LineCast(0, new Vector2(0, -2), new Vector2(3, -3), true));
		// The rect counts tiles on its edges too, 3 columns by 4 rows = 12; a rect at column 24
		// reaches past the map, so only 2 tiles count.
		Assert.Equal(12, grid.getTilesInRect(0, new Rect(0, -3, 2, 3)).Count);
		Assert.Equal(2, grid.getTilesInRect(0, new Rect(24, -1, 2, 1)).Count);

		grid.tileLayers[0].automaticColliders = false;
		GameObject lastRow = grid.getCollider(0, 3, 19);
		// With the grid moved to x = 50, placeColliders puts the collider of tile (6, 0) at the
		// tile's centre (56.5, -0.5).
		grid.transform.position = new Vector3(50, 0);
		grid.placeColliders();
		Assert.True(grid.hasCollider(0, 6, 0));
		Assert.Equal(new Vector3(56.5f, -0.5f), grid.getCollider(0, 6, 0).transform.position);
		// The fill's collider in the last row is replaced like the others.
		Assert.True(lastRow == null);
		Assert.True(grid.hasCollider(0, 6, 19));
		grid.setCollider(0, 6, 0, false);
		Assert.False(grid.hasCollider(0, 6, 0));
		GameObject collider = grid.getCollider(0, 7, 0);
		// destroyColliders removes every collider, and a later placeColliders puts them back.
		grid.destroyColliders();
		Assert.True(collider == null);
		grid.placeColliders();
		Assert.True(grid.hasCollider(0, 7, 0));

		// With tile (0, 0) empty, tile (1, 1) has the chunk's quad 10.
		grid.setTile(0, 0, 0, -1, -1);
		grid.Build(0);
		grid.setColor(0, 1, 1, Color.red, true);
		StandIn.Frame();
		Chunk chunk = grid.getChunk(0, 0, 0);
		// Each quad has 4 vertex colours, so quad 10 starts at colour 40; setColors gives the four
		// corners of (2, 1), quad 11, and corner 1 is green.
		Assert.Equal(Color.red, chunk.GetComponent<MeshFilter>().mesh.colors[10 * 4]);
		grid.setColors(0, 2, 1, new[] { Color.blue, Color.green, Color.blue, Color.green });
		Assert.Equal(Color.green, chunk.GetComponent<MeshFilter>().mesh.colors[11 * 4 + 1]);
	}

	[Fact]
	public void TilesCarryComponentsOnAHolder()
	{
		// The component added below is parented to this tilecomponents object.
		GameObject holder = new GameObject("tilecomponents");
		Tilegrid grid = Grid();
		Tile tile = grid.setTile(0, 3, 2, 4);
		ExtendedTileComponent component = tile.AddComponent<ExtendedTileComponent>();
		Assert.Equal(3, component.xIndex);
		Assert.Equal(2, component.yIndex);
		Assert.Same(holder.transform, component.transform.parent);
		// The component sits at the tile's world spot, with y negated; clearing the tile destroys
		// it by the next frame.
		Assert.Equal(new Vector3(3, -2), component.transform.position);
		Assert.Same(component, tile.GetComponent<ExtendedTileComponent>());
		Assert.Null(grid.setTile(0, 4, 2, 4).GetComponent<ExtendedTileComponent>());
		grid.setTile(0, 3, 2, -1, -1);
		StandIn.Frame();
		Assert.True(component == null);
	}

	// Terrain paths
	class Recorder : TerrainComponent
	{
		/// <summary>
		/// Counts Added and graphicsSet calls, so tests can see when a point notifies its
		/// components.
		/// </summary>
		public int added, set;
		public override void Added() { added++; }
		public override void graphicsSet(ObsanoPathPoint point, int[] ids) { set++; }
	}

	static GeekTerrainGroup Rails(out ObsanoTerrainLayer rail, out ObsanoTerrainLayer dirt)
	{
		GeekTerrainData data = ScriptableObject.CreateInstance<GeekTerrainData>();
		// Two sprites from the sheet give the graphics IDs 0 and 1.
		data.sprites.Add(Sprite.Create((Texture2D)sheet.mainTexture, new Rect(0, 1, 1, 0), Vector2.zero));
		data.sprites.Add(Sprite.Create((Texture2D)sheet.mainTexture, new Rect(0, 0.5f, 0.5f, 0), Vector2.zero));
		GameObject root = new GameObject("rails");
		GeekTerrainGroup group = root.AddComponent<GeekTerrainGroup>();
		var layers = new List<ObsanoTerrainLayer>();
		foreach (string name in new[] { "rail", "dirt" })
		{
			GameObject go = new GameObject(name);
			go.transform.SetParent(root.transform, false);
			ObsanoTerrainLayer layer = go.AddComponent<ObsanoTerrainLayer>();
			layer.material = sheet;
			layer.terrainData = data;
			// Only the rail layer uses an edge collider, so the dirt layer builds none.
			layer.settings.useEdgeCollider2D = name == "rail";
			group.layers.Add(layer);
			layers.Add(layer);
		}
		rail = layers[0];
		dirt = layers[1];
		return group;
	}

	[Fact]
	public void GroupMirrorsItsPointsIntoItsLayers()
	{
		ObsanoTerrainLayer rail, dirt;
		GeekTerrainGroup group = Rails(out rail, out dirt);
		group.transform.position = new Vector3(0, 1);
		// addPoint puts each new point one unit right of the last, at x 1, 2, 3 and 4.
		for (int i = 0; i < 4; i++) group.addPoint();
		Assert.Equal(new Vector3(4, 0), group.path.points[3].position);
		ObsanoPathPoint inserted = group.addPointAt(1);
		inserted.position = new Vector3(1.5f, 2);
		group.removePoint(group.path.points[3], true);
		group.BuildImmediate();
		StandIn.Frame();

		Assert.Equal(new[] { 0, 1, 2, 3 }, group.path.points.Select(p => p.ID));
		foreach (ObsanoTerrainLayer layer in new[] { rail, dirt })
		{
			// Each layer's points are the group's points offset by the group's position (0, 1),
			// with the same IDs.
			Assert.Equal(group.path.points.Select(p => p.position + new Vector3(0, 1)), layer.path.points.Select(p => p.position));
			Assert.Equal(new[] { 0, 1, 2, 3 }, layer.path.points.Select(p => p.ID));
		}
		// Removing the last point and point 0 from the group shortens both layers to 2 points.
		group.removePoint();
		group.removePointAt(0);
		Assert.Equal(2, rail.path.Length);
		Assert.Equal(2, dirt.path.Length);

		// Inserting in front of a lone point places the new one beside it.
		ObsanoPathHolder single = new GameObject("single").AddComponent<ObsanoPathHolder>();
		single.addPoint();
		Assert.Equal(new Vector3(2, 0), single.addPointAt(0).position);
		Assert.Equal(2, single.path.Length);
	}

	[Fact]
	public void LayerBuildsQuadsAndOneEdgeColliderPerEnabledRow()
	{
		ObsanoTerrainLayer rail, dirt;
		GeekTerrainGroup group = Rails(out rail, out dirt);
		for (int i = 0; i < 8; i++) group.addPoint();
		// Point 1 is raised to (2, 1), point 4 is disabled, and only the rail layer's point 0 is
		// red.
		group.path.points[1].position = new Vector3(2, 1);
		group.path.points[4].settings.enabled = false;
		rail.path.points[0].settings.color = Color.red;
		group.BuildImmediate();
		// Built before its Start, too.
		rail.BuildImmediate();
		StandIn.Frame();

		Mesh mesh = rail.GetComponent<MeshFilter>().mesh;
		// A quad as high as its graphic (256 px of a 100 px-per-unit sheet) around the segment,
		// along the segment's up normal.
		Vector3 up = new Vector3(-1, 1) / Mathf.Sqrt(2) * 1.28f;
		Assert.True((mesh.vertices[0] - (new Vector3(1, 0) + up)).magnitude < 1e-4f);
		Assert.True((mesh.vertices[3] - (new Vector3(1, 0) - up)).magnitude < 1e-4f);
		Assert.True((mesh.vertices[1] - (new Vector3(2, 1) + up)).magnitude < 1e-4f);
		// The quad's UVs run top-left, top-right, bottom-right, bottom-left, and its two triangles
		// 0-1-3 and 1-2-3 share the 1-3 diagonal.
		Assert.Equal(new Vector2[] { new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0), new Vector2(0, 0) }, mesh.uv.Take(4));
		Assert.Equal(Color.red, mesh.colors[0]);
		Assert.Equal(new[] { 0, 1, 3, 1, 2, 3 }, mesh.triangles.Take(6));

		EdgeCollider2D[] edges = rail.GetComponents<EdgeCollider2D>();
		Assert.Equal(2, edges.Length);
		// Disabling point 4 drops the segment from x 5 to 6, so the rail gets two edges, x 1 to 5
		// and x 6 to 8, each 0.5 above the path.
		Assert.Equal(new[] { new Vector2(1, 0.5f), new Vector2(2, 1.5f), new Vector2(3, 0.5f), new Vector2(4, 0.5f), new Vector2(5, 0.5f) }, edges[0].points);
		Assert.Equal(new[] { new Vector2(6, 0.5f), new Vector2(7, 0.5f), new Vector2(8, 0.5f) }, edges[1].points);
		Assert.Empty(dirt.GetComponents<EdgeCollider2D>());

		// With the gap moved to the last segment, its row of one point keeps no collider.
		group.path.points[4].settings.enabled = true;
		// Disabling point 6 drops the segment from x 7 to 8 and leaves x 8 alone, so a single edge
		// remains and it ends at x 7.
		group.path.points[6].settings.enabled = false;
		group.BuildImmediate();
		StandIn.Frame();
		Assert.Equal(new Vector2(7, 0.5f), rail.GetComponent<EdgeCollider2D>().points.Last());
		Assert.Single(rail.GetComponents<EdgeCollider2D>());

		// A fresh layer whose first point is disabled starts its collider at the second.
		GeekTerrainGroup fresh = Rails(out rail, out dirt);
		for (int i = 0; i < 3; i++) fresh.addPoint();
		fresh.path.points[0].settings.enabled = false;
		// Sized by its texture, graphic 0 (256 px at 100 px a unit) puts the edge 1.28 high.
		rail.settings.useTextureSize = true;
		fresh.BuildImmediate();
		StandIn.Frame();
		// Point 0, at x 1, is disabled, so the edge starts at x 2.
		Assert.Equal(new[] { new Vector2(2, 1.28f), new Vector2(3, 1.28f) }, rail.GetComponent<EdgeCollider2D>().points);
	}

	[Fact]
	public void PointsCarryTerrainComponents()
	{
		ObsanoPathPoint point = new ObsanoPathPoint(0, Vector3.zero, 1);
		// AddComponent calls Added once on the component it attaches.
		Recorder recorder = point.AddComponent(ScriptableObject.CreateInstance<Recorder>());
		Assert.Equal(1, recorder.added);
		Assert.Same(recorder, point.GetComponent<Recorder>());
		// The lookup by the base type TerrainComponent finds nothing, so components are matched by
		// their exact type.
		Assert.Null(point.GetComponent<TerrainComponent>());
		// setGraphics stores the IDs in the point's settings and calls graphicsSet on the attached
		// recorder.
		point.setGraphics(2, 3);
		Assert.Equal(new List<int> { 2, 3 }, point.settings.graphicID);
		Assert.Equal(1, recorder.set);
		point.RemoveComponent(recorder);
		Assert.Null(point.GetComponent<Recorder>());

		ObsanoTerrain terrain = new GameObject("terrain").AddComponent<ObsanoTerrain>();
		terrain.addPoint();
		terrain.addPoint();
		// Adding at index 2, after the last point at x 2, places the new point one unit further,
		// at (3, 0).
		terrain.addPointAt(2);
		Assert.Equal(new Vector3(3, 0), terrain.path.points[2].position);
		terrain.removePointAt(0);
		terrain.removePoint();
		Assert.Single(terrain.path.points);
		Assert.Equal(0, terrain.path.points[0].ID);
		// Changing the points marks the terrain dirty.
		Assert.True(terrain.dirty);
	}
}
