/*
 * While the cart is on the ground, pushes it along the slope and emits sparks. The ground check
 * needs both a ray hit and JumpC's grounded flag. The push adds a slope-derived vector times speed
 * to the velocity and caps x at maxVelocity. In the air the sparks stop.
 */
using UnityEngine;
using AssemblyCSharp;

public class CartC : ManlyBehaviour {
	public LayerMask groundMask;
	public float groundRayLength = .5f;
	private JumpC jumpC;
	public float speed;
	public float maxVelocity = 5;
	public ParticleSystem sparkParticles;

	public float flyout = .75f;
	void Start(){

		jumpC = GetComponent<JumpC>();
	}
	protected override void Update(){
		base.Update();
	
	
		Vector3 playerPos = tf.position + (Vector3)collider2D.offset;
		
		Vector3 groundOrigin = playerPos;
		Vector2 raycastEnd = groundOrigin - new Vector3(0,groundRayLength);
		
		Debug.DrawLine(groundOrigin,raycastEnd,Color.blue);
		
		RaycastHit2D hit = Physics2D.Linecast(groundOrigin,raycastEnd,groundMask);
		if(hit.collider != null  && jumpC.grounded){
			sparkParticles.enableEmission = true;

			Vector2 normal = TalteNix.VectorUtils.RightNormal(hit.normal,true);
			Vector2 endSpeed = rb2D.velocity + normal * speed;

			if(endSpeed.x > maxVelocity){
				endSpeed.x = maxVelocity;
			}

			// Only the x of the sum is applied, and y keeps the rigidbody's own value. For
			// example, x 4.8 plus a push of 0.5 gives 5.3, which is capped to 5.
			rb2D.velocity = new Vector2(endSpeed.x,rb2D.velocity.y);


			Debug.DrawLine(tf.position,tf.position + (Vector3)TalteNix.VectorUtils.RightNormal(hit.normal,true)*3,Color.yellow);

			
		}else{
			sparkParticles.enableEmission = false;
			
		}

	}

}
