/*
 * Animator state behaviour that plays a clip by name when its state is entered. It plays at once
 * when delay is zero, and otherwise after a timer that OnStateUpdate advances.
 */
using UnityEngine;

public class PlayAnimationSB : StateMachineBehaviour {

    public float delay;
    public AnimationClip animation;
    protected ManlyTimer timer = new ManlyTimer(0);
    protected Animator animator;

    public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Kept for the timer handler, which has no animator argument of its own.
        this.animator = animator;
        if(delay == 0)
        {
            animator.Play(animation.name);
        } else
        {
            timer.duration = delay;
            // Unsubscribed first, so repeated entries keep one handler on the timer.
            timer.onElapsed -= HandleonElapsed;
            timer.onElapsed += HandleonElapsed;
            timer.start();
        }
    }

    void HandleonElapsed(ManlyTimer timer)
    {
        animator.Play(animation.name);
    }

    // OnStateUpdate is called right after Animator.OnAnimatorMove()
    override public void OnStateUpdate (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // The timer only advances while delay is above zero.
        if(delay>0)
        {
            timer.Update(0);
        }
    }
}
