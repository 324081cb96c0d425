/*
 * Draws sprite regions as unit quads, one GameObject per Draw call, reusing hidden quads from a
 * pool. Begin sets the material and returns the previous batch's quads to the pool. Draw takes a
 * pooled or newly built quad, moves it into place, and writes the region's UVs, a single vertex
 * colour and the material. The lists and the material are static, so every SpriteBatch instance
 * shares them.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpriteBatch
{
    private static List<GameObject> pool = new List<GameObject>();
    private static List<GameObject> currentGameobjects = new List<GameObject>();
    private static Material currentMaterial;

    public void Begin(Material material)
    {
        currentMaterial = material;
        // The last batch's quads go back to the pool, hidden, for Draw to reuse.
        foreach (GameObject obj in currentGameobjects)
        {
            obj.SetActive(false);
        }
        pool.AddRange(currentGameobjects);
        currentGameobjects.Clear();
    }

    public void Draw(Vector3 position, Rect region, Color color, bool staticMesh = false)
    {
        GameObject obj;
        if (pool.Count > 0)
        {
            obj = pool[pool.Count - 1];
            pool.Remove(obj);
            obj.SetActive(true);
        }
        else
        {
            obj = createMesh();
        }

        // Places the quad and gives it the region's UVs, the colour and the material from Begin.
        obj.transform.position = position;
        Mesh mesh = obj.GetComponent<MeshFilter>().mesh;
        // The UVs run counter-clockwise from the region's bottom-left corner, matching
        // createMesh's vertex order (0,0), (1,0), (1,1), (0,1).
        mesh.uv = new Vector2[] { new Vector2(region.x, region.y), new Vector2(region.xMax, region.y), new Vector2(region.xMax, region.yMax), new Vector2(region.x, region.yMax) };
        mesh.colors = new Color[] { color, color, color, color };
        obj.GetComponent<MeshRenderer>().material = currentMaterial;
        
        currentGameobjects.Add(obj);
    }

    private GameObject createMesh()
    {
        GameObject batch = new GameObject("spritebatchObj");

        List<Vector3> vert = new List<Vector3>();
        vert.Add(new Vector3(0, 0, 0));
        vert.Add(new Vector3(1, 0, 0));
        vert.Add(new Vector3(1, 1, 0));
        vert.Add(new Vector3(0, 1, 0));
        Mesh mesh = batch.AddComponent<MeshFilter>().mesh;
        mesh.vertices = vert.ToArray();
        // Two triangles, 3-1-0 and 3-2-1, cover the unit square.
        mesh.triangles = new int[] { 3, 1, 0, 3, 2, 1 };
        batch.AddComponent<MeshRenderer>();
        return batch;
    }
}
