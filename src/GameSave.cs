/*
 * Holds progress that persists between runs: record, playtime, play count, unlocked characters,
 * coins, video state and sound setting. It is stored as binary data in GameSave.gd under the
 * persistent data path. The first read of instance builds defaults, then replaces them with the
 * file's contents if the file exists, or writes the defaults out if it does not. Save overwrites
 * the file with the current instance. Reads go through SaveBinder, so a file naming any type other
 * than GameSave or List<int> raises a SerializationException from the getter.
 */
using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Collections.Generic;

[System.Serializable]
public class GameSave
{		

	public int distance_record;
	public int playtime;
	public int playcount;
	public List<int> unlockedCharacters;
	public int coins;
	public bool videoPending;
	public int videoPlaycount;
	public bool soundEnabled;

	
	private static GameSave _instance;

	/// <summary>
	/// In a new save, character 0 is unlocked and sound is on; the other fields start at zero or
	/// false.
	/// </summary>
	public GameSave(){
		List<int> us = new List<int>();
		us.Add(0);
		unlockedCharacters = us;

		soundEnabled = true;
	}
	public static GameSave instance{
		get{ 
						if (_instance == null) {
				_instance = new GameSave ();
			
				if (File.Exists (Application.persistentDataPath + "/GameSave.gd")) {
					Debug.Log ("opening " + Application.persistentDataPath + "/GameSave.gd");
					BinaryFormatter bf = new BinaryFormatter ();
					bf.Binder = new SaveBinder ();
					FileStream file = File.Open (Application.persistentDataPath + "/GameSave.gd", FileMode.Open);

					Debug.Log ("file: " + file);
					Debug.Log ("canRead? " + file.CanRead + " , canWrite ? " + file.CanWrite);
					// The file is closed even when the binder refuses it.
					try {
						// If this throws, _instance still holds the fresh defaults. Later reads
						// return those defaults without opening the file again.
						_instance = (GameSave)bf.Deserialize (file);
					} finally {
						file.Close ();
					}
				} else {
					_instance.Save ();
				}
				
			}
		
								return _instance;
		} 
	}
	
	
	public void Save(){
	
		BinaryFormatter bf = new BinaryFormatter();
		// File.Create empties any existing file before the new data is written.
		FileStream file = File.Create(Application.persistentDataPath + "/GameSave.gd");

		Debug.Log ("writing savefile data, file : " + file);
		Debug.Log ("file.canWrite? " + file.CanWrite);
		Debug.Log ("writing data ; " + _instance);
		bf.Serialize(file,_instance);		
		file.Close();
		
	}

	// only the types that make up a save file may be read back
	sealed class SaveBinder : SerializationBinder
	{
		/// <summary>
		/// Types are matched by full name only; the assembly name is not checked.
		/// </summary>
		public override System.Type BindToType(string assemblyName, string typeName){
			if(typeName == typeof(GameSave).FullName)
				return typeof(GameSave);
			if(typeName == typeof(List<int>).FullName)
				return typeof(List<int>);
			throw new SerializationException("unexpected type in save file: " + typeName);
		}
	}
}
