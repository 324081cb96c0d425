/*
 * Keeps inactive GameObjects in lists keyed by name and hands them back instead of instantiating
 * new ones. Clones are renamed to their key so that Pool files them under the same list, and each
 * fetch takes the last stored object. Fetched objects are told through a ManlyDispatcher message
 * or through ManlyBehaviour.OnFetched, depending on which fetch is used. The singleton is created
 * on first access, on a new GameObject.
 */
using UnityEngine;
using System.Collections.Generic;
using AssemblyCSharp;

public class ResourcePool : MonoBehaviour {
	private static ResourcePool _instance;
	Dictionary<string,List< GameObject >> pool = new Dictionary<string, List< GameObject >>();

	public static string M_ON_POOLED = "M_ON_POOLED";
	public static string M_FETCHED_FROM_POOL = "M_FETCHED_FROM_POOL";

	public static ResourcePool instance{
		get{
			if(_instance == null){
						var s = new GameObject("ResourcePool");
						_instance = s.AddComponent<ResourcePool>();
					}
			return _instance;
		}
	}

	public void CreatePool(string key, GameObject obj = null,int preFill = 0)
	{
		// Dictionary.Add throws if the key already exists, so CreatePool can run only once per
		// key. preFill is used only when obj is given.
		pool.Add(key,new List<GameObject>());
		if(obj !=null){
			for(int i =0; i < preFill;i++){
				GameObject temp =  GameObject.Instantiate(obj);
				// Instantiate names the copy with a "(Clone)" suffix, so the name is reset to
				// match the pool key.
				temp.name= obj.name;
				temp.SetActive(false);
				pool[key].Add(temp);
			}
		}
	}

	public void Pool(GameObject obj, int maxSize = 20){
		if(!pool.ContainsKey(obj.name)){
			pool.Add(obj.name,new List<GameObject>());
		}
		Debug.Log("putting " + obj.name + " in pool, size is " + pool[obj.name].Count +" maxSize: " + maxSize);
		// A maxSize of -1 means no limit. With maxSize 20 and 20 objects stored, obj is destroyed,
		// while an empty list always accepts the first object.
		if(pool[obj.name].Count > 0 && (maxSize != -1 && pool[obj.name].Count >= maxSize)){
			Debug.Log("can't fit " + obj.name+ " in pool, destroying ");
			Destroy(obj);
			return;
		}
		else if(pool[obj.name].Contains(obj)){
				return;
		}
		ManlyDispatcher dis = obj.GetComponent<ManlyDispatcher>();
		if(dis != null){
			// Sent while obj is still active, before it is disabled.
			dis.dispatchMessage<GameObject>(M_ON_POOLED,obj);
		}
		pool[obj.name].Add(obj);
		obj.SetActive(false);
	}

	public GameObject FetchResource(string name)
	{
		if(!pool.ContainsKey(name) || pool[name].Count < 1){
			GameObject obj = Instantiate(Resources.Load(name)) as GameObject;
			obj.name = name;
			return obj;
		}
		else{
			GameObject obj = pool[name][pool[name].Count-1];
			pool[name].Remove(obj);
			obj.SetActive(true);
			ManlyDispatcher dis = obj.GetComponent<ManlyDispatcher>();
			if(dis != null){
				dis.dispatchMessage(M_FETCHED_FROM_POOL);
			}
			return obj;
		}
	}

		public GameObject Fetch(GameObject ob)
		{
		if(!pool.ContainsKey(ob.name) || pool[ob.name].Count  < 1){
				GameObject instance = Instantiate(ob);
				instance.name = ob.name;
				return instance;
			}
			GameObject obj = pool[ob.name][pool[ob.name].Count-1];
		pool[ob.name].Remove(obj);
		ManlyDispatcher dis = obj.GetComponent<ManlyDispatcher>();
		
		if(dis != null){
			// clear empties this dispatcher's listeners first, so the message dispatched next
			// finds no callbacks registered on it.
			dis.clear();
			dis.dispatchMessage(M_FETCHED_FROM_POOL);
				}
			obj.SetActive(true);
			return obj;
	
		}

		public GameObject Fetch(string name,bool hasPrefab = true)
		{
		if(!pool.ContainsKey(name) || pool[name].Count  < 1){
			if(hasPrefab){
				GameObject instance = Instantiate(Resources.Load(name)) as GameObject;
				instance.name = name;
				return instance;
				}
			
			
			}
		// When hasPrefab is false, this returns a new empty GameObject even if the pool holds
		// objects.
		if(!hasPrefab){
			return new GameObject(name);
		}
			GameObject obj = pool[name][pool[name].Count-1];

			
			pool[name].Remove(obj);
		// This overload notifies ManlyBehaviour components instead of sending M_FETCHED_FROM_POOL.
		ManlyBehaviour[] behaviours = obj.GetComponents<ManlyBehaviour>();
		foreach(ManlyBehaviour behaviour in behaviours){
			behaviour.OnFetched();
		}
		
			obj.SetActive(true);
			return obj;
		
		}

		public bool containsObject(string name)
		{
			if(pool.ContainsKey(name) && pool[name].Count >= 1)
				return true;
			else
				return false;
		}
	public bool containsInstace(GameObject instance)
	{
		// Looks for this exact instance under its current name.
		if(pool.ContainsKey (instance.name) && pool[instance.name].Contains(instance)){
						return true;
				} else
						return false;
		}
	void OnLevelWasLoaded(int id){
	}
}
