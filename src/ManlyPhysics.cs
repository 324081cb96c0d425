/*
 * Each FixedUpdate, caps vertical speed, applies gravity by hand and damps horizontal speed, using
 * JumpC's grounded flag to choose between ground friction and air friction.
 */
using UnityEngine;
using AssemblyCSharp;

public class ManlyPhysics : ManlyBehaviour {
	protected JumpC jumpC;

	public float gravity  = 1.0f;
	public float gravityScale  = 1.0f;
	public Vector3 maxVelocity = new Vector3();
	public float maxFallSpeed = 20.0f;
	public Vector2 friction = Vector2.one*0.9f;
	public float airFrictionModifier = 0.9f;
	public float mass = 1.0f;
	// Use this for initialization
	void Start () {
		jumpC = GetComponent<JumpC>();
	}
	
	// Update is called once per frame
	new void Update () {
		base.Update();
		
	}
	
	void FixedUpdate(){
		// The caps are applied before gravity is subtracted. For example, with maxVelocity.y 10,
		// gravity 1, scale 1 and fixedDeltaTime 0.02, a speed of 12 becomes 10 and then 9.98.
		if(rb2D.velocity.y > maxVelocity.y){
			rb2D.velocity= new Vector2(rb2D.velocity.x,maxVelocity.y);
			Debug.Log("max velocity y reached");
		}
		else if(rb2D.velocity.y - gravity*gravityScale*Time.fixedDeltaTime  < -maxFallSpeed){
			// Gravity is still subtracted after this clamp, so with maxFallSpeed 20 the speed
			// settles at -20.02.
			rb2D.velocity= new Vector2(rb2D.velocity.x,-maxFallSpeed);	
		}
		
		rb2D.velocity -=  new Vector2(0,gravity*gravityScale*Time.fixedDeltaTime);
		
		// Without a JumpC the body counts as grounded. The multiplier applies once per fixed step,
		// so 0.9 leaves 0.9 of the speed after one step and 0.81 after two.
		if(jumpC == null  || jumpC.grounded){
			rb2D.velocity = new Vector2(rb2D.velocity.x*friction.x, rb2D.velocity.y);
		}
		else {
			rb2D.velocity = new Vector2(rb2D.velocity.x*airFrictionModifier, rb2D.velocity.y);
		}
	}
}
