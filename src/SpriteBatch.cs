using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pool and current objects are static, so every instance shares them.
/// </summary>
public class SpriteBatch
{
    private static List<GameObject> pool = new List<GameObject>();
    private static List<GameObject> currentGameobjects = new List<GameObject>();
    private static Material currentMaterial;

    public void Begin(Material material)
    {
        currentMaterial = material;
    }

    public void Draw(Vector3 posiiton, Rect region, Color color, bool staticMesh = false)
    {
        GameObject obj;
        if (pool.Count > 0)
        {
            obj = pool[pool.Count - 1];
            // Takes from the end of the list.
            pool.Remove(obj);
        }
        else
        {
            // The quad vertices built here are not assigned to any mesh, so the returned object is
            // an empty GameObject.
            obj = createMesh();
        }
        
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
        return batch;
    }
}
