/*
 * Adds two steps to the base spawning on each call, both working on the generator's path. First it
 * turns the newest path point's settings off or on from the recent slope. Then, past x 20, it
 * places a coin above that point for every 5 units the camera advances. The coin's height reads
 * the flag set just before it, so the slope step must run first.
 */
using System;
using TalteNix;
using UnityEngine;

namespace Assets.Scripts.Biomes
{
    public class HillyBiome : Biome {
        private float lastCoin = 0f;

        public GameObject coinPRefab;

        public override void UpdateBiome(TerrainGenerator generator, Rect cameraRect)
        {
            base.UpdateBiome(generator, cameraRect);

            float spawnDist = lastObj == null ? float.MaxValue : cameraRect.xMax - lastObj.transform.position.x;

            Vector2 dir = Vector2.zero;
            // Sums the vectors of the last five path segments into one averaged direction.
            for (int i = 1; i < 6; i++)
            {
                dir += generator.path.path.getVector(generator.path.path.Length - i);
            }
            dir.Normalize();
            GeekTerrainGroup path = ((GeekTerrainGroup)generator.path);
            // The point is turned off when that direction heads downward and the segment six back
            // has a larger y than the normalized direction.
            if (dir.y < 0 && generator.path.path.getVector(generator.path.path.Length - 6).y > dir.y)
            {
                path.path.points[path.path.points.Count-1].settings.enabled = false;
            } else
            {
                path.path.points[path.path.points.Count - 1].settings.enabled = true;
            }
            
            // lastCoin holds the camera edge at the last coin. For example, a coin at 23 means the
            // next one comes once xMax passes 28.
            if (cameraRect.xMax > 20 && cameraRect.xMax - lastCoin > 5)
            {
                lastCoin = cameraRect.xMax;

                GameObject obj = UnityEngine.Object.Instantiate(coinPRefab);
                float heightOffset = 1;
                ObsanoPathPoint point = generator.path.path.points[generator.path.path.Length - 1];
                // Over a turned-off point the coin sits 3 units up instead of 1.
                if (!point.settings.enabled)
                {
                    heightOffset = 3;
                }
                obj.transform.position = point.position + new Vector3(0, heightOffset);
            }
        }
    }
}
