/*
 * Grows a path of evenly spaced points along x ahead of the main camera, with heights from Perlin
 * noise. Each frame, Update compares pointEnd, the x of the last generated point, with the camera
 * rect plus margin, lets GenerateTerrain append the missing points, and trims points left behind.
 */
using AssemblyCSharp;
using UnityEngine;

namespace TalteNix
{
    /// <summary>
    /// Fills a path with points on a noise curve and keeps extending it ahead of the main camera,
    /// dropping the points left far behind.
    /// </summary>
    public class TerrainGenerator : ManlyBehaviour {
        public ObsanoPathHolder path;
        public float offset = 0;
        public float heightScale = 1;
        public float zoom = 15;
        public float pointStart = -20;
        public float pointEnd = 0;
        public float spacing = 1;
        public float margin = 10;

        public float GetHeight (float x, float y, float offset, float zoom) {
            return Mathf.PerlinNoise((x + offset) / zoom, (y + offset) / zoom);
        }

        public void GenerateTerrain (float start, float end) {
            for (float x = start; x <= end; x += spacing) {
                ObsanoPathPoint point = path.addPoint(false);
                // Perlin noise is sampled along y = 0 and runs roughly from 0 to 1, so heights
                // span about 0 to heightScale.
                point.position = new Vector3(x, GetHeight(x, 0, offset, zoom) * heightScale);
                pointEnd = x;
            }
            path.BuildImmediate();
        }

        protected override void Update () {
            base.Update();
            Rect camRect = ManlyTools.getCamRect();
            // Example: with pointEnd 0, spacing 1, camera xMax 12 and margin 10, points are added
            // at x = 1 through 22, and pointEnd ends at 22.
            if (pointEnd < camRect.xMax + margin) {
                GenerateTerrain(pointEnd + spacing, camRect.xMax + margin);
            }
            while (path.path.Length > 6 && path.path.points[1].position.x < camRect.xMin - margin) {
                path.removePointAt(0);
            }
        }
    }
}
