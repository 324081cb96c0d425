/*
 * Keeps an ordered list of path points and renumbers every point's ID after each insert or
 * removal, so IDs never go stale between edits. getVector and getPos read positions back as 2D,
 * with getPos optionally offsetting by rootPos to give world space.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TalteNix
{
    /// <summary>
    /// The points of a path, in the holder's local space; every point's ID is its index.
    /// </summary>
    [System.Serializable]
    public class EendTerrainPath {
        public List<ObsanoPathPoint> points = new List<ObsanoPathPoint>();
        public Vector3 rootPos;

        public int Length { get { return points.Count; } }

        public ObsanoPathPoint AddPoint (Vector3 pos, params int[] graphics) {
            return AddPointAt(points.Count, pos, graphics);
        }

        public ObsanoPathPoint AddPointAt (int index, Vector3 pos, params int[] graphics) {
            ObsanoPathPoint point = new ObsanoPathPoint(index, pos, graphics);
            // Insert shifts later points up by one, so their IDs are wrong until updateIDs runs;
            // index may equal Count to append.
            points.Insert(index, point);
            updateIDs();
            return point;
        }

        public void RemovePoint (int index) {
            points.RemoveAt(index);
            updateIDs();
        }

        public void removePointAt (int index) {
            RemovePoint(index);
        }

        public void RemovePoint (ObsanoPathPoint point) {
            // Remove drops only the first matching entry and leaves the list unchanged if the
            // point is absent.
            points.Remove(point);
            updateIDs();
        }

        void updateIDs () {
            for (int i = 0; i < points.Count; i++) {
                points[i].setID(i);
            }
        }

        /// <summary>
        /// The segment from point i to the next; zero for the last point.
        /// </summary>
        public Vector2 getVector (int i) {
            // An empty list gives Count - 1 = -1, so any non-negative i returns zero.
            if (i >= points.Count - 1) {
                return Vector2.zero;
            }
            // Example: points at (0,0) and (3,4) give getVector(0) = (3,4).
            return points[i + 1].position - points[i].position;
        }

        public Vector2 getPos (int i, bool world) {
            Vector3 pos = points[i].position;
            if (world) {
                // Converting the result to Vector2 on return drops z.
                pos += rootPos;
            }
            return pos;
        }
    }
}
