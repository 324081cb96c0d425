/*
 * Holds the session's character choices on a singleton that survives scene loads. The list starts
 * with one default human selection, and lookups map a slot to its selection or, through GameData,
 * to the chosen CharacterData.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Data;

public class SessionData : MonoBehaviour
{
    static SessionData _instance;

    /// <summary>
    /// Gives every new instance one selection at index 0, so getCharSelection(0) works before any
    /// setup.
    /// </summary>
    public SessionData()
    {
        List<CharacterSelection> cs = new List<CharacterSelection>();
        cs.Add(new CharacterSelection());
        this.charSelect = cs;
    }

    public List<CharacterSelection> charSelect;

    public static SessionData instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("SessionData");
                _instance = go.AddComponent<SessionData>();
               DontDestroyOnLoad(_instance);

            }

            return _instance;
        }
    }

    /// <summary>
    /// A second SessionData destroys its own GameObject and keeps the first one.
    /// </summary>
    void Awake()
    {
        if (_instance != null)
        {
            Destroy(gameObject);
            return;
        }
        _instance = this;
    }

    public CharacterSelection getCharSelection(int index)
    {
        return charSelect[index];
    }

    /// <summary>
    /// Throws when the slot or its characterIndex is outside its list.
    /// </summary>
    public CharacterData getCharData(int index)
    {
        return GameData.self.characterData[charSelect[index].characterIndex];
    }

}
