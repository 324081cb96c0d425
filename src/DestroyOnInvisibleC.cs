/*
 * Once the renderer is seen by no camera, returns the object to ResourcePool (with 20) if pooling
 * is set, and otherwise destroys it.
 */
using UnityEngine;

public class DestroyOnInvisibleC : MonoBehaviour {
	public bool pooling;

	void OnBecameInvisible(){
		if(pooling)
			ResourcePool.instance.Pool(gameObject, 20);
		else
		Destroy (gameObject);
	}
}
