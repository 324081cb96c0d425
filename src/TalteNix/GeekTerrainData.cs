using System.Collections.Generic;
using UnityEngine;

namespace TalteNix
{
    /// <summary>
    /// The graphics a terrain layer can use; each sprite's rect holds UV corners (u left, v top,
    /// u right, v bottom) rather than a position and size.
    /// </summary>
    public class GeekTerrainData : ScriptableObject {
        public List<Sprite> sprites = new List<Sprite>();
    }
}
