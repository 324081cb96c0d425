using UnityEngine;
using AssemblyCSharp;

/// <summary>
/// Removes an effect once its current animation reaches its last frame, by pooling or destroying
/// it.
/// </summary>
public class DestroyAfterAnimationC : ManlyBehaviour {
    public bool pooling = true;
    public int poolSize = 3;
    Animator animator;
    int prevFrame = -1;
	// Use this for initialization
	void Awake () {
	    animator = GetComponentInChildren<Animator>();

	}
	
	// Update is called once per frame
	void Update () {
        AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);
        AnimatorClipInfo[] clips = animator.GetCurrentAnimatorClipInfo(0);
        if (clips.Length == 0)
        {
            return;
        }
        AnimationClip info = clips[0].clip;
        // The length of one frame as a share of the clip, as normalizedTime counts it.
        float nextFrameTime = 1.0f / info.frameRate / info.length;
        // Fires when the next frame would pass the end, so the last frame is not shown twice.
        if ((stateInfo.normalizedTime + nextFrameTime) > 1)
        {
            if(!pooling)
            {
                Destroy(this.gameObject);
            } else
            {
                ResourcePool.instance.Pool(this.gameObject, poolSize);
                prevFrame = -1;
            }
	        
        } 
	}
}
