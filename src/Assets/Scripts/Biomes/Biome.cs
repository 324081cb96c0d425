/*
 * Spawns objects from a loot table at the right edge of the camera view as it moves on, keeping a
 * random gap between spawns that widens with the player's maximum velocity. UpdateBiome takes the
 * terrain generator and the current camera rectangle, and lastObj and spacing carry the state from
 * one call to the next.
 */
using Assets.Scripts.Biomes;
using TalteNix;
using System;
using UnityEngine;

namespace Assets.Scripts.Biomes
{
	public class Biome : ScriptableObject
	{
		public LootTable objects;
		public float minSpacing;
		public float maxSpacing;

        public float heightScale = 1;
        public float zoom = 15;

		public GameObject lastObj;
		public CartC player;

        protected float spawnMargin = 2f;
	    protected float spacing = 10;

	    public float maxSpeed = 10;

	    public void Initialize(TerrainGenerator generator)
	    {
	    }

	    public virtual void UpdateBiome(TerrainGenerator generator, Rect cameraRect)
		{
		    // With nothing spawned yet, the distance counts as float.MaxValue, so the first call
		    // spawns as soon as the table has drops.
		    float spawnDist = lastObj == null ? float.MaxValue : cameraRect.xMax - lastObj.transform.position.x;
		    if (objects.possibleDrops.Count > 0 && spawnDist > spacing)
		    {
                // The gap scales by player.maxVelocity / 5. For example, with minSpacing 4,
                // maxSpacing 8 and maxVelocity 10, the next gap falls between 8 and 16.
                spacing = UnityEngine.Random.Range(minSpacing*(player.maxVelocity/5), maxSpacing * (player.maxVelocity / 5));

                GameObject obj = objects.GetLoot(1)[0].item;
                obj =lastObj= UnityEngine.Object.Instantiate(obj);
	            var coll = obj.GetComponent<Collider2D>();
                // The object is placed at the terrain height under the camera's right edge, lifted
                // by its own collider height so it starts above the ground.
                obj.transform.position = new Vector3(cameraRect.xMax, generator.GetHeight(cameraRect.xMax, 0, generator.offset, generator.zoom) * generator.heightScale + coll.bounds.size.y);
            }
		}

	    public virtual void SetPoint(float x, float y)
	    {

	    }
	}
}
