/*
 * ScriptableObject asset holding the character data list. The self property loads it lazily from
 * Resources at Data/GameData and caches it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
[CreateAssetMenu()]
public class GameData : ScriptableObject
{
    static GameData _instance = null;
    public static GameData self
    {
        get
        {
            if (_instance == null)
            {
                // The as cast gives null when the asset is missing, and the next access then tries
                // the load again.
                _instance = Resources.Load("Data/GameData") as GameData;
            }

            return _instance;
        }
    }

    public List<Assets.Scripts.Data.CharacterData> characterData = new List<Assets.Scripts.Data.CharacterData>();
}
