/*
 * Keeps the camera from showing anything below maxBounds.yMin. Each LateUpdate, if the camera's
 * bottom edge is lower, the camera is raised until that edge sits on yMin. The instance getter
 * creates a host object when none exists.
 */
using UnityEngine;

public class CameraBounds : MonoBehaviour {
	public Rect maxBounds;
	private static CameraBounds _instance;


	public Camera cam;
	private Transform camTf;

	public static CameraBounds instance{
		get{ 
			if(_instance == null){
				GameObject g = new GameObject("CameraBounds");
				_instance = g.AddComponent<CameraBounds>();

			}
		return _instance;
		
		} 
	}
	void Awake(){
		// A second copy destroys itself and leaves the instance as it is.
		if(_instance != null) { Destroy(gameObject); return; }
		_instance = this;

		if(cam == null)
			cam = Camera.main;
	camTf = cam.transform;


	}
	
	void OnDrawGizmos(){
		TalteNix.GeekUtils.GizmosDrawRect(maxBounds,new Color(.75f,0,.75f,0.4f));
	}
	void LateUpdate(){
		Rect camRect = ManlyTools.getCamRect();
		

		//bottom
		if(camRect.yMin < maxBounds.yMin){
			// With yMin 0 and a view 10 high, the camera's y is set to 5.
			camTf.position = new Vector3(camTf.position.x,maxBounds.yMin + camRect.height/2,camTf.position.z);
		}



		
	}

	
}
