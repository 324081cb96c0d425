/*
 * Plain serializable option sets for the terrain system, with no logic of their own; the field
 * initializers are the values a new holder, layer or point starts with. BuildGame changes only
 * sortOrder and useEdgeCollider2D on each layer's settings and leaves the rest at these defaults.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TalteNix
{
    /// <summary>
    /// Settings of a whole path holder or terrain layer.
    /// </summary>
    [System.Serializable]
    public class TerrainSettings {
        public string sortOrderLayer = "Default";
        public int sortOrder = 0;
        public bool useEdgeCollider2D = true;
        public bool usePolygonCollider2D = false;
        public Vector2 colliderSCale = Vector2.one;
        public Vector2 colliderOffset = Vector2.zero;
        public bool splitSegments = false;
        public int lockedSplit = -1;
        public bool fitPath = true;
        public bool useTextureSize = false;
        public float pixelsPerUnit = 100;
        public Vector2 scale = Vector2.one;
        public float alignmentY = 0;
        public float depth = 0;
        public float overlap = 0;
        public bool skirt = false;
        public float skirtY = 0;
        public bool pinoccio = false;
        public bool smoothEdgesAngle = false;
        public bool swapYforZ = false;
        public bool planarMapping = false;
    }

    /// <summary>
    /// Settings of one path point and the segment that starts at it.
    /// </summary>
    [System.Serializable]
    public class TerrainPointSettings {
        public List<int> graphicID = new List<int>();
        public Color color = Color.white;
        public bool enabled = true;
        public float spacing = 0;
        public float maxSpacing = 0;
        public Vector2 scale = Vector2.one;
        public Vector2 maxScale = Vector2.one;
        public bool splitSegments = false;
        public int lockedSplit = -1;
        public bool fitPath = true;
        public float alignmentY = 0;
        public float depth = 0;
        public float maxDepth = 0;
        public bool spaceEnd = false;
        public float angle = 0;
        public float maxAngle = 0;
        public bool orientToPath = true;
        public bool randomizeGraphic = false;
    }
}
