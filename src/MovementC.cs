/*
 * Moves a 2D body sideways in answer to left and right messages. Each message adds one step of
 * acceleration toward that side and clamps the speed at maxSpeed.x. Ground state comes from a
 * JumpC on the same object when there is one, and it picks ground or air acceleration. Running on
 * the ground starts a timer that places a pooled run effect at the feet at intervals. Facing flips
 * through the transform's x scale, and the walking animator flag follows the walking field until
 * stopWalk clears it.
 */
using UnityEngine;
using AssemblyCSharp;

public class MovementC : ManlyBehaviour {
	public static string M_MOVE_LEFT 		= "M_MOVE_LEFT";
	public static string M_MOVE_RIGHT 		= "M_MOVE_RIGHT";
	public static string M_MOVE_UP 		  	= "M_MOVE_UP";
	public static string M_MOVE_DOWN		= "M_MOVE_DOWN";
	public static string M_STOP_VERTICAL 	= "M_STOP_VERTICAL";
	public static string M_STOP_HORIZONTAL 	= "M_STOP_HORIZONTAL";

    /// <summary>
    /// May be null, and then the body is always treated as grounded.
    /// </summary>
    protected JumpC jumpC;
	//speed in units per seconds
	public Vector3 maxSpeed = Vector3.one;
	//speed in units per seconds per seconds
	public Vector3 acceleration = new Vector3(2,0,1);
    /// <summary>
    /// Scales the ground acceleration in the air unless customAirAcceleration is set.
    /// </summary>
    public float airAccelarationModifier = 1;
    /// <summary>
    /// While true, moving does not change facing.
    /// </summary>
    public bool strafing = false;
    public bool walking = false;
    
    public bool customAirAcceleration = false;
    public Vector3 airAcceleration = Vector3.one;

    public GameObject runEffect;
    public float runEffectInterval;
	/// <summary>
	/// Created only when runEffect is set, and every use checks runEffect first.
	/// </summary>
	private ManlyTimer effectTimer;

    [SerializeField]
    bool _movementEnabled = true;

    /// <summary>
    /// When false, left and right still turn the facing but leave velocity and walking alone.
    /// </summary>
    public bool movementEnabled
    {
        get { return _movementEnabled; }
        set { _movementEnabled = value; }
    }

    void Start()
	{
        jumpC = GetComponent<JumpC>();
        if (runEffect != null)
        {
            effectTimer = new ManlyTimer(runEffectInterval);
            effectTimer.onElapsed += EffectTimerElapsed;
        }
        addMessageListener<bool>(M_MOVE_LEFT, OnMoveLeft);
        addMessageListener<bool>(M_MOVE_RIGHT, OnMoveRight);
        addMessageListener<bool>(M_MOVE_DOWN, OnMoveDown);
        addMessageListener<bool>(M_MOVE_UP, OnMoveUp);
       
	}

    /// <summary>
    /// Skips the spawn in the air. Otherwise it places the effect a third of the collider width
    /// along ManlyTools.getDirection(rb2D), and 0.05 above half the collider height below the
    /// transform.
    /// </summary>
    private void EffectTimerElapsed(ManlyTimer timer)
    {
        if (jumpC != null && !jumpC.grounded)
        {
            return;
        }
        GameObject go = ResourcePool.instance.Fetch(runEffect );
        float boundsY = go.GetComponent<Renderer>().bounds.size.y;
        var bounds = GetComponent<Collider2D>().bounds;
        go.transform.position = new Vector3(tf.position.x +  ManlyTools.getDirection(rb2D)*bounds.size.x/3f, tf.position.y  - bounds.size.y / 2 + 0.05f);
    }
    protected override void Update ()
    {
        if (runEffect != null)
        {
            effectTimer.Update();
        }
    }

	/// <summary>
	/// Does nothing here, and a subclass may override it.
	/// </summary>
	public virtual void OnMoveDown(bool strafe=false)
	{
	}

	public virtual void OnMoveUp(bool strafe = false)
	{
	}

	/// <summary>
	/// Each call subtracts the whole acceleration step with no Time.deltaTime scaling, so the rate
	/// depends on how often the message comes.
	/// </summary>
	public virtual void OnMoveLeft(bool strafe = false)
	{
        if (!enabled) return;
		// The strafe argument or the strafing field keeps the current facing.
		if(!strafe && !strafing)
		    tf.localScale = new Vector2(-1, tf.localScale.y);

        if (!movementEnabled) return;

        // The animator bool is set only on the change into walking.
        if( !walking)
        {
            manim.SetBool(AnimConstants.walking, true);
        }
        walking = true;

        // Three cases: on the ground or with no JumpC, in the air with customAirAcceleration, or
        // in the air with the scaled ground acceleration.
        if (jumpC == null || jumpC.grounded == true)
		{
            if (runEffect != null && !effectTimer.playing)
            {
                effectTimer.start();
            }

            // For example, with maxSpeed.x 10 and acceleration 2, a speed of -9 would pass -10 and
            // is clamped to -10, while -5 just becomes -7.
            if (rb2D.velocity.x - acceleration.x  < -maxSpeed.x)
			{
				rb2D.velocity = new Vector2(-maxSpeed.x, rb2D.velocity.y);
			}
			else
			{
                rb2D.velocity -= new Vector2(acceleration.x, 0);
			}
		} else if (customAirAcceleration)
        {
            if (rb2D.velocity.x - airAcceleration.x < -maxSpeed.x)
            {
                rb2D.velocity = new Vector2(-maxSpeed.x, rb2D.velocity.y);
            }
            else
            {
                rb2D.velocity -= new Vector2(airAcceleration.x, 0);
            }
        } else
        {
            if (rb2D.velocity.x - acceleration.x * airAccelarationModifier < -maxSpeed.x)
            {
                rb2D.velocity = new Vector2(-maxSpeed.x, rb2D.velocity.y);
            }
            else
            {
                rb2D.velocity -= new Vector2(acceleration.x * airAccelarationModifier, 0);
            }
        }
	}

	/// <summary>
	/// Mirror of OnMoveLeft with positive scale and velocity.
	/// </summary>
	public virtual void OnMoveRight(bool strafe = false)
	{
        if (!enabled) return;
        if (!strafe && !strafing)
            tf.localScale = new Vector2(1, tf.localScale.y);

        if (!movementEnabled) return;

        if ( !walking)
        {
            manim.SetBool(AnimConstants.walking, true);
        }
        walking = true;
        if (jumpC == null || jumpC.grounded == true)
		{
            if (runEffect != null && !effectTimer.playing)
            {
                effectTimer.start();
            }

            // For example, with maxSpeed.x 10 and acceleration 2, a speed of 9 is clamped to 10
            // and 5 becomes 7.
            if (rb2D.velocity.x + acceleration.x > maxSpeed.x)
			{
				rb2D.velocity = new Vector2(maxSpeed.x, rb2D.velocity.y);
			}
			else
			{
                rb2D.velocity += new Vector2(acceleration.x, 0);
			}
		}
        else if (customAirAcceleration)
        {
            if (rb2D.velocity.x + airAcceleration.x > maxSpeed.x)
            {
                rb2D.velocity = new Vector2(maxSpeed.x, rb2D.velocity.y);
            }
            else
            {
                rb2D.velocity += new Vector2(airAcceleration.x, 0);
            }
        }
        else
        {
            if (rb2D.velocity.x + acceleration.x * airAccelarationModifier > maxSpeed.x)
            {
                rb2D.velocity = new Vector2(maxSpeed.x, rb2D.velocity.y);
            }
            else
            {
                rb2D.velocity += new Vector2(acceleration.x * airAccelarationModifier, 0);
            }
        }

    }

    /// <summary>
    /// Clears walking and stops the run effect timer but leaves the velocity unchanged.
    /// </summary>
    public void stopWalk()
    {
        if(walking)
        {
            manim.SetBool(AnimConstants.walking, false);
        }
        if (runEffect != null)
        {
            effectTimer.stop();
        }
        walking = false;
    }
    
}
