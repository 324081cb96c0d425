using UnityEngine;
using AssemblyCSharp;


using TalteNix;

public class CameraManagerC : ManlyBehaviour {
	public Transform target;

	public Rect smartRect;
	public float treshHold = 5;
	public Vector2 speed = Vector2.one;
	public Vector3 offset = Vector3.zero;
	public Vector2 headingModifier = Vector2.zero;

	public bool useDeltaTime = true;
	/**
	 * Weather or not the camera goes to an x that is halfway between the current camera position and the target position or to the target position 
	 */
	public Vector3 modifier = Vector3.one; 
	public bool prelerp = true;


	private Vector2 velocity = Vector2.zero;
	public Vector2 smartRectOffset = Vector2.zero;
	


	void Start(){
		
		if(target == null) return;
		velocity = Vector2.zero;

		float newX = Mathf.Lerp(tf.position.x,target.position.x,modifier.x);
		float newY = Mathf.Lerp(tf.position.y,target.position.y,modifier.y);
		Vector3 targetPos = new Vector3(newX,newY,tf.position.z);
		tf.position = targetPos;
	}


	void OnDrawGizmos(){
		//vari e smartRect with the transform position unless the game is running
		if(!Application.isPlaying)
			smartRect.center = (Vector2)tf.position + smartRectOffset;



		TalteNix.GeekUtils.GizmosDrawRect(smartRect,new Color(0,.75f,.75f,.4f));
		TalteNix.GeekUtils.GizmosDrawRect(ManlyTools.getCamRect(),Color.white);
	}
	void LateUpdate(){
		// Skips work while paused so the camera does not drift toward the target, and while
		// there is no target to follow.
		if(Time.timeScale == 0 || target == null) return;

		smartRect.center = (Vector2)tf.position + smartRectOffset;


		// With useDeltaTime off, speed is applied per frame instead of per second.
		float dt = 1; if(useDeltaTime) dt = Time.deltaTime;

		float newX = Mathf.Lerp(tf.position.x,target.position.x,modifier.x);
		float newY = Mathf.Lerp(tf.position.y,target.position.y,modifier.y);
		Vector3 targetPos = new Vector3(newX,newY,tf.position.z);

		Rigidbody2D targetRb = target.GetComponent<Rigidbody2D>();

		float yMod = headingModifier.y;

		// Look-ahead applies only while falling, so jumps do not pull the camera upward.
		if( targetRb.velocity.y > 0)
			yMod = 0;

		targetPos += new Vector3(targetRb.velocity.x * headingModifier.x,targetRb.velocity.y * yMod,0);

		//preserving the z value
		float zPos = tf.position.z;

		Vector2 currentPos = tf.position;


		// The vertical follow uses newY without the velocity look-ahead; only the horizontal
		// SmoothDamp takes targetPos.
		currentPos.y = Mathf.Lerp(tf.position.y, newY + offset.y,speed.y * dt);
		currentPos.x = Mathf.SmoothDamp(tf.position.x,targetPos.x + offset.x,ref velocity.x,speed.x * dt);
		
		
		tf.position = currentPos;
		// The position is written again to restore the z that assigning a Vector2 set to zero.
		tf.position = new Vector3(tf.position.x,tf.position.y,zPos);
		
	}

}
