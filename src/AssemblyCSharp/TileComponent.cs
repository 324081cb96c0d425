/*
 * Component base that stores its tile's layer, x and y indices; Tile.AddComponent fills them in.
 */
using UnityEngine;
using AssemblyCSharp;

namespace AssemblyCSharp
{
    public class TileComponent : ManlyBehaviour
    {
        public int lIndex; public int xIndex; public int yIndex;
    }
}
