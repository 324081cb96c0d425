/*
 * Handles jumping for a 2D body through messages. An impulse message starts a ground jump or a
 * double jump, and a sustain message adds upward speed while the jump timer lasts. Each Update
 * tests ground contact with two crossing linecasts under the collider, and any collision entry
 * grounds the body too. Landing refills the jump timer and the double jumps. FixedUpdate tracks
 * falling, and together with a short buffer timer this still lets a ground jump happen just after
 * leaving an edge.
 */
using UnityEngine;
using AssemblyCSharp;

public class JumpC : ManlyBehaviour {
	//input
    public static string M_IMPULSE_JUMP     = "M_IMPULSE_JUMP";
    public static string M_SUSTAIN_JUMP     = "M_SUSTAIN_JUMP";
	public static string M_GET_GROUNDED 	= "M_GET_GROUNDED";
	public static string M_GET_UNGROUNDED 	= "M_GET_UNGROUNDED";	
    public static string M_STARTED_FALL     = "M_STARTED_FALL";
    public static string M_JUMPED           = "M_JUMPED";
 
	
	public int doubleJumpCount;
	public bool grounded;
    /// <summary>
    /// Share of the current vertical speed kept when a ground jump starts.
    /// </summary>
    public float velocityYInherrit = 1f;
	public int maxDoubleJump;
	public float jumpPower = 5;
	public float jumpTimer;
    public AudioClip jumpSound;
	public float doubleJumpPower = 2;
	public float jumpSustain = 0.5f;
	public float maxJumpTimer = 10;
	public float maxDoubleJumpTimer = 5;
	public float maxJump = 30;
    public bool falling = false;
    public bool forceUngrounded = false;
    private float prevVelocityY;
    public bool jetpack = false;
    
    public LayerMask groundMask;
    /// <summary>
    /// Seconds after losing ground contact during which a falling body may still make a ground
    /// jump.
    /// </summary>
    public float ungroundedBuffer = 0.1f;
    ManlyTimer ungroundedBufferTimer = new ManlyTimer(0);
    /// <summary>
    /// Stays true from a ground jump until the start of the next Update.
    /// </summary>
    internal bool justJumped=false;

    public GameObject jumpEfect;
    public GameObject landEffect;

	// Use this for initialization
	void Start ()
    {
        // The duration is copied once here, so later changes to ungroundedBuffer have no effect.
        ungroundedBufferTimer.duration = ungroundedBuffer;
        ungroundedBufferTimer.onElapsed += UngroundedBufferTimer_onElapsed;
        addMessageListener(M_IMPULSE_JUMP, OnImpulseJump);
        addMessageListener(M_SUSTAIN_JUMP,JumpSustain);

	}

    private void UngroundedBufferTimer_onElapsed(ManlyTimer timer)
    {
        getUngrounded();
    }
	

	void Update () {
        base.Update();
        justJumped = false;
        ungroundedBufferTimer.Update();
        checkGrounded();
        
	}

    private void checkGrounded()
    {
        // A mask with no layers skips the linecasts, and grounding then comes only from
        // OnCollisionEnter2D.
        if (groundMask == 0)
        {
            return;
        }
        Vector2 boundsSize = GetComponent<Collider2D>().bounds.size;
        Vector2 boundsCenter = GetComponent<Collider2D>().bounds.center;

        // Two lines cross in an X over the collider's bottom edge and span its middle two thirds.
        // For example, a collider 1.5 wide and 2 high centred at the origin gives a first line
        // from (-0.5, -0.7) to (0.5, -1.3).
        Vector3 start = new Vector3(boundsCenter.x - boundsSize.x / 3f, boundsCenter.y - boundsSize.y / 2 + 0.3f, 0);

        Vector3 end = new Vector3(boundsCenter.x + boundsSize.x / 3f, boundsCenter.y - boundsSize.y / 2 - 0.3f, 0);
        Debug.DrawLine(start, end, Color.blue);

        RaycastHit2D[] hits = Physics2D.LinecastAll(start, end, groundMask);


        start = new Vector3(boundsCenter.x - boundsSize.x / 3f, boundsCenter.y - boundsSize.y / 2 - 0.2f, 0);
        end = new Vector3(boundsCenter.x + boundsSize.x / 3f, boundsCenter.y - boundsSize.y / 2 + 0.2f, 0);

        RaycastHit2D[] hit2 = Physics2D.LinecastAll(start, end, groundMask);
        Debug.DrawLine(start, end, Color.red);

        if (hits.Length > 0 && grounded == false)
        {
            getGrounded();
        }
        else if (hit2.Length > 0 && grounded == false)
        {
            getGrounded();
        }
        else if (grounded == true && hits.Length == 0 && hit2.Length == 0 && !ungroundedBufferTimer.playing)
        {
            ungroundedBufferTimer.start();
            getUngrounded();
        }
    }

	private void OnImpulseJump()
	{
        //only jump if we're either grounded or close to grounded after falling off
		if(grounded || (ungroundedBufferTimer.playing && falling))
		{
            // Drops ground state right away instead of waiting for the next linecast miss.
            if (forceUngrounded)
            {
                getUngrounded();
            }
            spawnGroundEffect(jumpEfect);
            manim.SetTrigger(AnimConstants.jump);
			// For example, with vertical speed -2, velocityYInherrit 0.5 and jumpPower 5, the new
			// vertical speed is -1 + 5 = 4.
			rb2D.velocity = new Vector2(rb2D.velocity.x, rb2D.velocity.y*velocityYInherrit);
			rb2D.velocity += new Vector2(0, jumpPower);
			jumpTimer = maxJumpTimer;
            dispatchMessage<JumpC>(M_JUMPED , this);
            justJumped = true;

            playSound(jumpSound);
		} else
		if(doubleJumpCount < maxDoubleJump)
		{
            spawnGroundEffect(jumpEfect);
            rb2D.velocity = new Vector2(rb2D.velocity.x, doubleJumpPower);
			doubleJumpCount++;
            manim.SetTrigger(AnimConstants.double_jump);
            jumpTimer = maxDoubleJumpTimer;
            dispatchMessage<JumpC>(M_JUMPED, this);
		}
	}

    /// <summary>
    /// Each call adds jumpSustain * deltaTime while the body is airborne and the timer is left. It
    /// caps the speed at maxJump, plus doubleJumpPower after a double jump.
    /// </summary>
    void JumpSustain()
    {
        if(grounded || jumpTimer<=0)
        {
            return;
        }
        rb2D.velocity += new Vector2(0, jumpSustain * Time.deltaTime);

        float maxJumpV = maxJump;
        if(doubleJumpCount>0)
        {
            maxJumpV += doubleJumpPower;
        }

        // The cap applies only when the last FixedUpdate speed was at or under it, so speed
        // already above the cap is not cut back.
        if(prevVelocityY <= maxJumpV)
        if (rb2D.velocity.y > maxJumpV)
        {
            rb2D.velocity = new Vector2(rb2D.velocity.x, maxJumpV);
        }

        // With jetpack set, the timer never runs down, so sustain lasts until landing.
        if(!jetpack)
            jumpTimer -= Time.deltaTime;
    }

    void FixedUpdate()
    {
        // Rising or grounded clears falling. Moving down while airborne sets it once and sends
        // M_STARTED_FALL a single time per fall.
        if(rb2D.velocity.y > 0 || grounded)
        {
            if(falling)
            {
                manim.SetBool(AnimConstants.fall, false);
                falling = false;
            }
           
            
        }
        else
            if (rb2D.velocity.y < 0)
        {
            if(!falling && !grounded)
            {
                manim.SetBool(AnimConstants.fall, true);
                 falling = true;
                dispatchMessage(M_STARTED_FALL);
            }
            
        }

        // Stored for the cap check in JumpSustain.
        prevVelocityY = rb2D.velocity.y;
    }

	private void getGrounded()
	{
        // Stopped even when already grounded, so the buffer window closes on any ground contact.
        ungroundedBufferTimer.stop();
		if(!grounded)
		{
            dispatchMessage<JumpC>(M_GET_GROUNDED, this); 
			grounded = true;
			jumpTimer = maxJumpTimer;
		    doubleJumpCount = 0;//to prevent abuse, it's a platformer after all...
            manim.SetBool(AnimConstants.grounded, true);
            spawnGroundEffect(landEffect);
       }
	}

	private void getUngrounded()
	{
        if (grounded)
        {
            dispatchMessage<JumpC>(M_GET_UNGROUNDED, this);
            manim.SetBool(AnimConstants.grounded, false);
            grounded = false;
        }

        
	}

	/// <summary>
	/// Any collision grounds the body, whatever its layer or side.
	/// </summary>
	private void OnCollisionEnter2D(Collision2D collision)
	{
		getGrounded();
	}

    void spawnGroundEffect(GameObject effectType)
    {
        if (effectType != null)
        {
            GameObject go = ResourcePool.instance.Fetch(effectType);
            float boundsY = go.GetComponent<Renderer>().bounds.size.y;
            go.transform.position = new Vector3(tf.position.x, GetComponent<Collider2D>().bounds.min.y);
        }
    }
}
