using System;
using UnityEngine;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// One playable character: the prefab a run spawns and its price in coins.
    /// </summary>
    [Serializable]
    public class CharacterData
    {
        public GameObject playerPrefab;
        public float value;
    }
}
