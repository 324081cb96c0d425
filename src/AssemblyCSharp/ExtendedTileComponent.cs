/*
 * Tile component that adds an integer damage counter, starting at zero.
 */
using UnityEngine;
using AssemblyCSharp;

namespace AssemblyCSharp
{
    public class ExtendedTileComponent : TileComponent
    {
        public int damage = 0;
    }
}
