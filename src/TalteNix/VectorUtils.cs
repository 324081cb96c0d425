using UnityEngine;

namespace TalteNix
{
    public static class VectorUtils
    {
        /// <summary>
        /// Left normal (-y, x): the up side of a path going right.
        /// </summary>
        public static Vector2 Normal (Vector2 v, bool normalize) {
            Vector2 n = new Vector2(-v.y, v.x);
            return normalize ? n.normalized : n;
        }

        /// <summary>
        /// Right normal (y, -x): along the rail to the right of a ground normal.
        /// </summary>
        public static Vector2 RightNormal (Vector2 v, bool normalize) {
            Vector2 n = new Vector2(v.y, -v.x);
            return normalize ? n.normalized : n;
        }
    }
}
