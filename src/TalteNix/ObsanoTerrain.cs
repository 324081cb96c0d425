/*
 * A simpler path container with the same deferred-build flag. Adding or removing points edits path
 * and sets dirty when build is true, and Build only sets that flag. In this class BuildImmediate
 * does nothing and no Update reads the flag. A new point takes the graphic IDs of a neighbour and
 * sits one unit to its right; no other settings are copied.
 */
using AssemblyCSharp;
using UnityEngine;

namespace TalteNix
{
    public class ObsanoTerrain : ManlyBehaviour
    {
        [HideInInspector]
        public bool dirty;

        public EendTerrainPath path = new EendTerrainPath();

        protected virtual void OnEnable () {
            if( path == null ){
                path = new EendTerrainPath();
            }
        }

        public virtual void Build () {
            dirty = true;
        }

        public virtual void BuildImmediate () {
        }

        public virtual ObsanoPathPoint addPoint (bool build = true) {
            Vector3 pos = Vector3.zero;
            // On an empty path the point goes to (1,0,0) with the single graphic ID 0.
            int[] uvs = new int[1];
            if (path.Length > 0) {
                ObsanoPathPoint lastPoint = path.points[path.Length - 1];
                uvs = lastPoint.settings.graphicID.ToArray();
                pos = lastPoint.position;
            }
            ObsanoPathPoint point = path.AddPoint(pos + new Vector3(1f, 0f, 0f), uvs);
            if (build)
            {
                dirty = true;
            }
            return point;
        }

        /// <summary>
        /// Unlike ObsanoPathHolder, this clamps the neighbour index to the path, so inserting at
        /// the end of the path reads the last point.
        /// </summary>
        public virtual ObsanoPathPoint addPointAt (int index, bool build = true) {
            Vector3 pos = Vector3.zero;
            int[] uvs = new int[1];
            if (path.Length > 0) {
                // Index 0 reads index 1, and the clamp below turns that into 0 on a one-point
                // path. For example, Length 1 with index 0 reads point 0.
                int neighbourIndex = index - 1;
                if (neighbourIndex < 0) {
                    neighbourIndex = index + 1;
                }
                if (neighbourIndex >= path.Length) {
                    neighbourIndex = path.Length - 1;
                }
                ObsanoPathPoint lastPoint = path.points[neighbourIndex];
                uvs = lastPoint.settings.graphicID.ToArray();
                pos = lastPoint.position;
            }
            ObsanoPathPoint point = path.AddPointAt(index, pos + new Vector3(1f, 0f, 0f), uvs);
            if (build)
            {
                dirty = true;
            }
            return point;
        }

        public virtual void removePoint (bool build = true) {
            // Removes from the end of the path.
            path.RemovePoint(path.Length - 1);
            if (build)
            {
                dirty = true;
            }
        }

        public virtual void removePointAt (int index, bool build = true)
        {
            path.removePointAt(index);
            if (build)
            {
                dirty = true;
            }
        }
    }
}
