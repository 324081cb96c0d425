/*
 * Sets the gizmo color, then has ManlyTools draw the rect with it.
 */
using UnityEngine;

namespace TalteNix
{
    public static class GeekUtils
    {
        public static void GizmosDrawRect (Rect rect, Color color) {
            Gizmos.color = color;
            ManlyTools.GizmosDrawRect(rect);
        }
    }
}
