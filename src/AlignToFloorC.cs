/*
 * Tilts the object to match the ground below it. Each frame it casts a short line downward from
 * the collider centre and eases the rotation toward the angle of the surface normal. The cast can
 * be shifted ahead by velocity scaled by predictModifier. JumpC on the same object supplies the
 * grounded flag. When requireGrounded is set and the object is airborne, no cast is made, and the
 * object can ease back to upright.
 */
using UnityEngine;
using TalteNix;
using AssemblyCSharp;

public class AlignToFloorC : ManlyBehaviour {
	public LayerMask groundMask;
	public float groundRayLength = .2f;
	public float rotationLerp = 3;
	public bool resetWhenUngrounded = true;
	public float maxRotation = 30;
	
	public bool baseSpeedOndistance = false;
	public bool requireGrounded = false;
	JumpC jumpC;
	public bool grounded;
	

	public Vector2 predictModifier = Vector2.zero;

	void Start(){
		jumpC = GetComponent<JumpC>();
	}
	protected override void Update(){
		base.Update();

		grounded = jumpC.grounded;
		if(requireGrounded && !grounded){
			if(resetWhenUngrounded){
				tf.rotation = Quaternion.Lerp(tf.rotation,Quaternion.identity,rotationLerp*Time.timeScale);
			}
			return;
		}



		Vector3 playerPos = tf.position + (Vector3)collider2D.offset;

		Vector3 velocity = new Vector3(rb2D.velocity.x * predictModifier.x,rb2D.velocity.y * predictModifier.y);

		Vector3 center = playerPos + velocity;


		Vector3 groundOrigin = center;

		// The end point adds velocity on top of an origin that already includes it, so the end is
		// shifted twice the scaled velocity from the collider centre.
		Vector2 raycastEnd = groundOrigin - new Vector3(0,groundRayLength) + velocity;

		Debug.DrawLine(groundOrigin,raycastEnd,Color.cyan);

		RaycastHit2D hit = Physics2D.Linecast(groundOrigin,raycastEnd,groundMask);
		if(hit.collider != null){

			float lerp = rotationLerp;

			if(baseSpeedOndistance){
			  float distance = Vector2.Distance(hit.point,tf.position);
                // The closer the hit, the faster the turn. With a ray length of 0.2, a hit 0.05
                // away and rotationLerp 3, the factor is (1 - 0.25) * 3 = 2.25.
                lerp = (1- distance/groundRayLength) * rotationLerp;
                }

			Vector2 v = hit.normal;
			float angle = Mathf.Atan2(v.y,v.x) * Mathf.Rad2Deg;


			// Atan2 gives the normal's angle from +x. Subtracting 90 makes flat ground, with
			// normal (0,1) at 90 degrees, map to no rotation.
			tf.rotation = Quaternion.Lerp(tf.rotation,Quaternion.Euler(0,0,angle-90),lerp * Time.timeScale);

			Debug.DrawLine(hit.point,hit.point + hit.normal.normalized * 2,Color.yellow);
		}
	}
}
