using UnityEngine;
using AssemblyCSharp;

/// <summary>
/// Jump state for one character: impulse jump, held sustain, double jumps, and grounded and falling
/// flags sent as messages.
/// </summary>
public class ManlyJumpC : ManlyBehaviour {
	public float jumpPower = 5.0f;
	public float jumpSustain = 0.5f;
	public int doubleJumpCount = 0;
	public bool grounded = false;
	public int maxDoubleJump = 0;
	public int jumpTimer = 0;
	public int maxJumpTimer = 10;
	public int maxDoubleJumpTimer = 5;
	public float maxJump = 30;
	bool falling = false;
	float prevVelocityY = 0;
	public AudioClip jumpSound;
	public LayerMask groundMask;
	public static string M_IMPULSE_JUMP = "M_IMPULSE_JUMP";
	public static string M_SUSTAIN_JUMP = "M_SUSTAIN_JUMP";
	public static string M_GET_GROUNDED = "M_GET_GROUNDED";
	public static string M_GET_UNGROUNDED = "M_GET_UNGROUNDED";
	public static string M_STARTED_FALL = "M_STARTED_FALL";
	public bool jetpack;
	// Use this for initialization
	void Start () {
		addMessageListener<JumpC>(M_IMPULSE_JUMP, OnImpulseJump);
		addMessageListener<JumpC>(M_SUSTAIN_JUMP, JumpSustain);
	}
	
	// Update is called once per frame
	new void Update () {
		base.Update();
		checkGrounded();
	}


	/// <summary>
	/// Grounded while a line from the collider's centre to just under its bottom middle or either
	/// bottom corner meets groundMask, so resting on a slope counts too.
	/// </summary>
	void checkGrounded() {
		Bounds bounds = collider2D.bounds;
		float belowY = bounds.min.y - 0.1f;
		if(Physics2D.Linecast(bounds.center, new Vector2(bounds.center.x, belowY), groundMask).collider != null
		   || Physics2D.Linecast(bounds.center, new Vector2(bounds.min.x, belowY), groundMask).collider != null
		   || Physics2D.Linecast(bounds.center, new Vector2(bounds.max.x, belowY), groundMask).collider != null)
			getGrounded();
		else
			getUngrounded();
	}
	/// <summary>
	/// Holding jump adds jumpSustain per call; a zero jumpTimer stops it, and a jetpack never
	/// counts the timer down.
	/// </summary>
	void JumpSustain(JumpC jumpC){
		if(grounded || jumpTimer == 0 ){
			return;
		}
		rb2D.velocity +=  new Vector2(0,jumpSustain);
		// The cap applies only if last step's velocity was under maxJump, so a faster launch is
		// not cut to maxJump.
		if(prevVelocityY <= maxJump){
			if(rb2D.velocity.y > maxJump){
				rb2D.velocity = new Vector2(rb2D.velocity.x,maxJump);
			}
		}
		if(!jetpack){
			jumpTimer--;
		}
	}
	void FixedUpdate() {
		if(rb2D.velocity.y > 0 && falling){
			manim.SetBool(AnimConstants.fall,false);
			falling = false;
		}
		else if(rb2D.velocity.y < 0 && !falling){
			manim.SetBool(AnimConstants.fall,true);
			falling = true;
			dispatchMessage(M_STARTED_FALL);
		}
			
		// Saved for the maxJump check in JumpSustain.
		prevVelocityY = rb2D.velocity.y;
	}
	void getGrounded(){
		if(grounded == false)
		{
			dispatchMessage(M_GET_GROUNDED);
			grounded = true;
			
			// Landing refills the sustain timer and the double jumps.
			jumpTimer = maxJumpTimer;
			doubleJumpCount = 0;
			manim.SetBool(AnimConstants.grounded,true);
		}
	}
	void getUngrounded(){
		if(grounded == true){
			dispatchMessage(M_GET_UNGROUNDED);
			manim.SetBool(AnimConstants.grounded,false);
			grounded = false;
		}
	}
	void OnImpulseJump(JumpC jumpC){
		if(grounded){
			rb2D.velocity +=  new Vector2(0,jumpPower);
			jumpTimer = maxJumpTimer;
		}
		else if(doubleJumpCount < maxDoubleJump){
			// A double jump sets vertical speed instead of adding to it, so a fall is cancelled
			// first.
			rb2D.velocity =  new Vector2(rb2D.velocity.x,jumpPower);
			doubleJumpCount++;
		}
	}
}
