/*
 * Turns a mapX by mapY grid of Tile objects into one Unity mesh, with one textured,
 * vertex-coloured quad for each tile whose ID is zero or more. Edits go through setTile, setAll
 * and the two setColor overloads, which address cells in a row-major array; setColor takes global
 * coordinates and the others take local ones. Build walks the grid and emits four vertices, UVs
 * and colors per filled tile, records each tile's quad in quadIndex, adds two triangles per quad
 * and passes everything to refreshMesh. Setting dirty defers that rebuild to the next Update. Tile
 * IDs index a sheet 16 cells wide, with row = ID / 16 and column = ID % 16.
 */
using System.Collections.Generic;
using AssemblyCSharp;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent (typeof (MeshFilter))]
[ExecuteInEditMode]
[RequireComponent(typeof(MeshRenderer))]

public class Chunk : MonoBehaviour
{
    //vertex data
    private List<Vector3> vertices;
    private List<int> triangles;
    private List<Vector2> newUV;
    public List<Color> colors;
    private List<GameObject> colliders;
    /// <summary>
    /// Row-major at index y * mapX + x; a null entry or a negative ID is an empty cell that gets no
    /// quad.
    /// </summary>
    public Tile[] tiles;
    //the mesh quad of each filled tile, as Build last placed it
    private int[] quadIndex;

    //translation
    public Mesh mesh;
    private MeshRenderer renderer;
    public Material tileMaterial;
    //size
    public int tileSize = 16;
    /// <summary>
    /// World-space edge length of each tile's quad.
    /// </summary>
    public float tileMeshSize = 1.0f;
    //dimmensions
    public int mapX=10;
    public int mapY=10;
    /// <summary>
    /// After Build, this holds the fraction of the sheet's width that one tile cell covers.
    /// </summary>
    private float textureScale;
    //position wthin the tilemap
    public int xID;
    public int yID;
    //reference to parent tilemap
    public TileLayer tileLayer;
    //flags
    private bool sizeDirty;
    /// <summary>
    /// Update checks this flag, rebuilds once and clears it, so any number of edits in a frame cost
    /// one rebuild.
    /// </summary>
    public bool dirty;
    /// <summary>
    /// Reads the renderer, which is only set after Start or Build has run.
    /// </summary>
    int pixelWidth { get { return tileSize * renderer.material.GetTexture(0).width; } }
    int pixelHeight { get { return tileSize * renderer.material.GetTexture(0).height; } }



    /// <summary>
    /// Global tile bounds of this chunk, with right and bottom exclusive; e.g. xID 2 with mapX 10
    /// spans columns 20 up to 30.
    /// </summary>
    public int left { get { return xID * mapX; } }
    public int right { get { return xID * mapX + mapX; } }
    public int top { get { return yID * mapY; } }
    public int bottom { get { return yID * mapY + mapY; } }
    /// <summary>
    /// Index of this chunk's first tile in the layer's row-major array; with a layer 40 wide, 10 by
    /// 10 chunks, xID 2 and yID 1 it is 1*(40*10)+2*10 = 420.
    /// </summary>
    public int startIndex { get { return (yID)*(tileLayer.mapX*(mapY)) + xID*mapX; } }


    /// <summary>
    /// Counts the cells Build would skip; tiles must already be allocated.
    /// </summary>
    public int emptyTiles
    {
        get
        {
            int count=0;
            for (int y = 0; y < mapY; y++)
            {
                for (int x = 0; x < mapX; x++)
                {
                    if (tiles[y * mapX + x] == null || tiles[y * mapX + x].ID < 0)
                        count++;
                }
            }
            return count;
        }
    }

    // Use this for initialization
    void Start()
    {
        renderer = GetComponent<MeshRenderer>();
    }

    public void Init()
    {
        tiles = new Tile[mapX* mapY];
    }

    // Update is called once per frame
    void Update()
    {
        if (dirty)
        {
            Build();
            dirty = false;
        }
    }

    public void clearTiles()
    {
        // Build allocates a fresh empty array when it finds none.
        tiles = null;
        clearColor();
    }


    //build mesh and its vertex and collider data based on the tile array
    public void Build()
    {
        
        // DestroyImmediate is used because ExecuteInEditMode lets Build run outside play mode,
        // where Destroy is not allowed.
        if (colliders != null)
        {
            foreach (GameObject o in colliders)
            {
                DestroyImmediate(o);
            }
        }
        colliders = new List<GameObject>();

        //create tile data if it doesnt exist
        if (tiles == null || tiles.Length<mapX*mapY)
        {
            // An existing array that is too short is replaced, so the tiles it held are dropped.
            tiles = new Tile[mapX *mapY];
            Debug.Log("creating new tiles array");
        }

        if (GetComponent<MeshFilter>().sharedMesh != null)
        {
            // In the editor the shared mesh is edited in place, since reading MeshFilter.mesh
            // would create a per-instance copy.
            if (Application.isEditor)
            {
                this.mesh = GetComponent<MeshFilter>().sharedMesh;
            }
            else
            {
                this.mesh = GetComponent<MeshFilter>().mesh;
            }
        }
        else
        {
            GetComponent<MeshFilter>().mesh = mesh = new Mesh();
        }
        renderer = GetComponent<MeshRenderer>();
        renderer.sortingLayerName = tileLayer.sortingLayer;
        renderer.sortingOrder = tileLayer.sortingOrder;

        renderer.material = tileMaterial;
        if (Application.isEditor)
        {
            // Sheet width in pixels divided by the padded cell size gives cells per row; e.g. 256
            // / 16 = 16, which the next step inverts to 0.0625.
            textureScale = renderer.sharedMaterial.GetTexture(0).width / tileLayer.extrudedTileSize;
        } else
        {
            textureScale = renderer.material.GetTexture(0).width / tileLayer.extrudedTileSize;
        }

        textureScale = 1.0f / textureScale;

        vertices = new List<Vector3>();
        triangles = new List<int>();
        colors = new List<Color>();
        newUV = new List<Vector2>(mapX * mapY * 4);
        quadIndex = new int[mapX * mapY];

        int xDir = 1;

        int yDir = 1;

        int startX = 0;
        int startY = 0;
        int endX = mapX;
        int endY = mapY;

        // Chunks with a negative yID walk their rows from mapY - 1 down to 0; reachedEndY supplies
        // the matching stop test, so endY is not consulted.
        if (yID < 0)
        {
            startX = 0;
            startY = mapY - 1;
            endY = 0;
            yDir = -1;
        }

        int tileNumber = 0;

        for (int y = startY; reachedEndY(y); y += yDir)
        {
            for (int x = startX; reachedEndX(x); x += xDir)
            {
                // This skip test matches the getTile(x, y) >= 0 test in the triangle pass, so both
                // passes count the same tiles.
                Tile t = getTileObj(x, y);
                if (t == null || t.ID<0) continue;

                //build vertices
                vertices.Add(new Vector3(x * tileMeshSize, -y * tileMeshSize, 0.0f));
                // Corners go top-left, top-right, bottom-right, bottom-left, and y is negated so
                // rows run downward in world space.
                vertices.Add(new Vector3(x * tileMeshSize + tileMeshSize, -y * tileMeshSize, 0.0f));
                vertices.Add(new Vector3(x * tileMeshSize + tileMeshSize, -y * tileMeshSize - tileMeshSize, 0.0f));
                vertices.Add(new Vector3(x * tileMeshSize, -y * tileMeshSize - tileMeshSize, 0.0f));

                int uv = t.ID;
                //get coordinates of RGB grid system in tile sheet
                int vCoord = Mathf.FloorToInt(uv / (16));
                // E.g. ID 35 gives row 2 and column 3.
                int uCoord = Mathf.FloorToInt(uv - vCoord * 16);

                //calculate UVs for tile mesh
                float tile = 1.0f;
                if (Application.isEditor)
                {
                    tile = 1.0f/ renderer.sharedMaterial.GetTexture(0).width;
                } else
                {
                    tile = 1.0f / renderer.material.GetTexture(0).width;
                }
                // One texel in UV units times the layer's extrude, plus a further 0.2 texel below,
                // moves every corner inward by that amount.
                float fillComp = (tile) * tileLayer.extrude;
                float uvX = uCoord * textureScale;
                float uvW = uCoord * textureScale + textureScale;
                // V is measured from the sheet's bottom, so row 0 maps to the top; at scale
                // 0.0625, ID 35 spans u 0.1875 to 0.25 and v 0.875 down to 0.8125.
                float uvY = 1.0f - vCoord * textureScale;
                float uvH = 1.0f - (vCoord * textureScale + textureScale);
                //add extrude
                fillComp += tile*0.2f;
                newUV.Add(new Vector2(uvX+ fillComp, uvY - fillComp));
                newUV.Add(new Vector2(uvW - fillComp, uvY - fillComp));
                newUV.Add(new Vector2(uvW -fillComp, uvH + fillComp));
                newUV.Add(new Vector2(uvX+fillComp, uvH + fillComp));

                //add vertex color
                colors.Add(t.color);
                colors.Add(t.color);
                colors.Add(t.color);
                colors.Add(t.color);

                // Records which quad this cell became in the walk order above, so setColor can
                // find its four vertices.
                quadIndex[y * mapX + x] = tileNumber;
                tileNumber+=1;
            }
        }

                //update triangles with new amount of tiles
                int validID = 0;
        // Quads are numbered by count only, so this column-first pass still yields exactly one
        // triangle pair for each quad emitted above.
        for (int x = 0; x < mapX; x++)
        {
            for (int y = 0; y < mapY; y++)
            {
                if (getTile(x, y) >= 0)
                {
                    // Triangles 0-1-3 and 1-2-3 wind clockwise when viewed looking along +z, which
                    // Unity draws as front faces.
                    triangles.Add(validID * 4); //0
                    triangles.Add(validID * 4+1); //1
                    triangles.Add(validID * 4+3); //3
                    triangles.Add(validID * 4+1); //1
                    triangles.Add(validID * 4+2); //2
                    triangles.Add(validID * 4+3); //3
                    validID+=1;
                }

            }

        }

        if (tileLayer.automaticColliders)
        {
            placeColliders();
        }
        refreshMesh();
    }
    public bool reachedEndX(int x)
    {
        return x < mapX;
    }

    public bool reachedEndY(int y)
    {
        if (yID < 0)
        {
           return y > -1;
        }
        return y < mapY;
    }

    public void setHeight(int tileID, int vertID, float height)
    {
    }

    private void placeColliders()
    {
    }

    private void prepareForSizeChange(){
    }

    //apply mesh changes
    public void refreshMesh()
    {
        renderer.sortingLayerName = tileLayer.sortingLayer;
        renderer.sortingOrder = tileLayer.sortingOrder;

        // Clearing first stops the old triangle list from referencing vertices beyond a shorter
        // new vertex array while the arrays are replaced.
        mesh.Clear();
        mesh.vertices = vertices.ToArray();
        mesh.triangles = triangles.ToArray();
        mesh.uv = newUV.ToArray();
        mesh.colors = colors.ToArray();
        mesh.Optimize();
    }

    /// <summary>
    /// Converts the index through the layer's mapping, then reads the local cell; a null cell reads
    /// as -1.
    /// </summary>
    public int getTile(int index)
    {
        Vector2 vec = tileLayer.indexToVector(index);

        int idLocal = (int)vec.y * mapX + (int)vec.x;

        if (tiles[idLocal] == null) return -1;

        return tiles[idLocal].ID;
    }

    
    public int getTile(int tileX, int tileY)
    {
        int idLocal = tileY * mapX + tileX;
        // Returns -1 for a cell that was never set; otherwise it returns the stored ID, which may
        // itself be -1.
        if (tiles[idLocal] == null) return -1;

        return tiles[idLocal].ID;
    }

    public Tile getTileObj(int tileX, int tileY)
    {
        int idLocal = tileY*mapX + tileX;

        return tiles[idLocal];
    }

    private Tile getTileObj(int index)
    {

        return tiles[index];
    }

    /// <summary>
    /// Needs a prior Build and a cell that was filled at that time. Writes the four vertex colors
    /// straight into the mesh without rebuilding, and the next Build recomputes colors from each
    /// tile's own color, overwriting these.
    /// </summary>
    public void setColor(int globalX, int globalY, Color[] color, bool rebuild = true)
    {

        int localX = globalX - xID * mapX;
        int localY = globalY - yID * mapY;

        Debug.Log("setting tile [ " + localX + " , " + localY+" ] to color "+color+" , colors.length: "+colors.Count+ " , vertices.length: "+vertices.Count);

        // The mesh holds quads for filled tiles only, so the tile's quad is looked up.
        int quad = quadIndex[localY * mapX + localX];
        colors[quad *4] = color[0];
        colors[quad *4+1] = color[1];
        colors[quad *4+2] = color[2];
        colors[quad *4+3] = color[3];


        mesh.colors = colors.ToArray();
    }

    public void setColor(int globalX, int globalY, Color color, bool rebuild = true)
    {

        int localX = globalX - xID * mapX;
        int localY = globalY - yID * mapY;

        // The cell must already hold a Tile. The new color only appears once Update or the caller
        // runs Build.
        tiles[localY * mapX + localX].color = color;

        Debug.Log("setting tile [ " + localX + " , " + localY + " ] color , colors.length: " + colors.Count + " , vertices.length: " + vertices.Count);
        if (rebuild) { dirty = true; }
       
    }

    public void clearColor()
    {

        if (colors != null)
        {
            // The next Build creates a new list.
            colors = null;
        }

    }

    //set tiles in the mesh from sheet coordinates
    public Tile setTile(int tileX, int tileY, int ID)
    {
        // Converts the sheet ID into a column and row through the layer, then stores it through
        // the coordinate overload.
        Vector2 v = tileLayer.IDToVector(ID, 16, 16);

        return setTile(tileX, tileY, (int)v.x, (int)v.y);
    }

    public Tile setTile(int tileX, int tileY, int indexX, int indexY)
    {
        int idLocal = tileY * mapX + tileX;

        int ID = VectorToIndex(new Vector2(indexX, indexY));
        
        //first time setting
        if (tiles[idLocal] == null)
        {
            // A new Tile is created even when the given coordinates clear the cell.
            tiles[idLocal] = createTile(tileX, tileY);
        }
        //set to another tile
        else if (indexX >= 0 && indexY >= 0)
        {
            // Refreshes the tile's global indices; its ID is replaced below.
            initializeNewTile(tiles[idLocal], tileX, tileY);
        }
        //remove id
        else if (tiles[idLocal].ID >= 0)
        {
            // Only a tile that was filled is notified of removal.
            tiles[idLocal].OnRemove();
        }
        
        // Sheet coordinates map to ID = row * 16 + column: (3, 2) gives 35, while (-1, -1) gives
        // -17, which is clamped to -1, the empty value.
        int absID = (indexY * 16 + indexX);

        if (absID < -1)
        {
            absID = -1;
        }
        tiles[idLocal].ID = absID;

        return tiles[idLocal];

    }

    protected virtual Tile createTile(int tileX , int tileY)
    {
        Tile tile = new Tile(tileLayer.layerID, tileX, tileY);

         
        initializeNewTile(tile, tileX, tileY);


        return tile;
    }


    protected virtual Tile initializeNewTile(Tile tile, int tileX, int tileY)
    {
        // Global indices use the layer's chunkSize, not mapX, as the stride per chunk.
        tile.xIndex = tileX + xID * tileLayer.chunkSize;
        tile.yIndex = tileY + yID * tileLayer.chunkSize;


        return tile;
    }


    /// <summary>
    /// Fills every cell, creating any missing tiles, and resets every color to white; it neither
    /// builds nor sets dirty.
    /// </summary>
    public void setAll(int ID)
    {

        //if tile data doesnt exist
        if (tiles == null)
        {
            tiles = new Tile[mapX * mapY];
        }

        for (int x = 0; x < mapX; x++)
        {
            for (int y = 0; y < mapY; y++)
            {
                if (tiles[y * mapX + x] == null)
                {
                    tiles[y * mapX + x] = createTile(x, y);
                }

                tiles[y * mapX + x].ID = ID;
                tiles[y * mapX + x].color = Color.white;
            }
        }
    }

    public Vector2 indexToVector(int selectedTileID, int collumns = 16, int rows = 16)
    {
        // Integer division already floors before Mathf.Floor runs; e.g. 35 with 16 columns gives
        // (3, 2).
        Vector2 vector = new Vector2(Mathf.Floor(selectedTileID % collumns), Mathf.Floor(selectedTileID / collumns));
        return vector;
    }

    public int VectorToIndex(Vector2 vector)
    {

        // Uses this chunk's mapX as the row width rather than the 16-wide sheet, so (3, 2) gives 2
        // * mapX + 3.
        return (int)(vector.y * mapX) + (int)vector.x;
    }



}
