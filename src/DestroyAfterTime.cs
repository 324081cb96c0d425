using UnityEngine;
using AssemblyCSharp;
/// <summary>
/// Destroys or pools its object after duration seconds, counting from after an optional delay.
/// </summary>
public class DestroyAfterTime : ManlyBehaviour {

    public float duration;
	public static string M_ELAPSED = "M_ELAPSED";

	public ManlyTimer durationTimer;
    public bool pooling;

    [HideInInspector]
    public ResourcePool pool;

    private bool resett = false;

    public int maxPool = -1;

	ManlyTimer delayTimer;
	public float delay;//the delay before starting the TIMER.
	// Use this for initialization
	void Start () {
        pool = ResourcePool.instance;

		// With a positive delay the duration timer is started by delayElapsed, not here.
		if (delay > 0) {
			delayTimer = new ManlyTimer(delay);
			delayTimer.onElapsed += delayElapsed;
			delayTimer.start();
		}
		durationTimer = new ManlyTimer (duration);
		durationTimer.onElapsed += HandleDestroy;
		if (delay == 0)
						durationTimer.start ();
        // On refetch from the pool the timer restarts, but only after one cycle has run.
        addMessageListener(ResourcePool.M_FETCHED_FROM_POOL, reset);
    }
    // Fetched again by any of the pool's calls, the object is enabled again and restarts.
    void OnEnable()
    {
        reset();
    }

    public void reset()
    {
        // Guards against restarting before the first expiry.
        if (!resett)
            return;
        durationTimer.start();

    }
	void delayElapsed(ManlyTimer timer){
		durationTimer.start ();

	}
	
	public void HandleDestroy(ManlyTimer timer){
		// M_ELAPSED goes out before destroy or pool so listeners still see a live object.
		dispatchMessage (M_ELAPSED);
        resett = true;

        if (!pooling)
            Destroy(gameObject);
        else
        {
            pool.Pool(gameObject, maxPool);

        }


	}
	
	// Update is called once per frame
	void Update () {
		// Pumps the base dispatcher update before ticking the timers.
		base.Update ();
		if (delay > 0) {
			delayTimer.Update(0);
		}
		durationTimer.Update (0);
	}
}
