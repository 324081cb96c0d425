/*
 * Fetches a pooled instance of the prefab each time this object is enabled, and moves it to this
 * object's position every frame.
 */
using UnityEngine;

public class SpawnPrefab : MonoBehaviour
{
    public GameObject prefab;

    GameObject spawn;

    void OnEnable()
    {
        spawn = ResourcePool.instance.Fetch(prefab);
        spawn.transform.position = transform.position;
    }

    void Update()
    {
        spawn.transform.position = transform.position;
    }
}
