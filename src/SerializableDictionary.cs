/*
 * Lets Unity serialize a Dictionary. Before saving, it copies the pairs into two parallel lists;
 * after loading, it rebuilds the dictionary from them, matching keys and values by index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, ISerializationCallbackReceiver
{
	[SerializeField]
	private List<TKey> keys = new List<TKey>();

	[SerializeField]
	private List<TValue> values = new List<TValue>();

	public SerializableDictionary()
	{
	}
	
	public void OnBeforeSerialize()
	{
		keys.Clear();
		values.Clear();
		
		foreach (KeyValuePair<TKey, TValue> t in this)
		{
			keys.Add(t.Key);
			values.Add(t.Value);
		}
	}
	
	public void OnAfterDeserialize()
	{
		Clear();
		
		// Unequal lengths mean one of the two types did not serialize, so the pairs could not be
		// matched by index.
		if (keys.Count != values.Count)
			throw new System.Exception(string.Format("there are {0} keys and {1} values after deserialization. Make sure that both key and value types are serializable.", keys.Count, values.Count));
		
		for (int i = 0; i < keys.Count; i++)
			Add(keys[i], values[i]);
	}
}
