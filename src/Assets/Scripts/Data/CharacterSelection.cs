/*
 * Serializable record of one player slot: its index, the chosen character and palette indices, and
 * whether the slot is AI-controlled.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Data
{
    [Serializable]
    public class CharacterSelection
    {
        public int index;
        public int characterIndex;
        public int paletteIndex;
        public bool ai;

        public CharacterSelection(int index = 0, bool ai=false)
        {
            this.index = index;
            this.ai = ai;
            
        }
    }

}
