/*
 * Animator state behaviour that changes the friction of the object's ManlyPhysics while a state
 * runs. On enter it saves the current friction and may set enterFriction. On exit it sets
 * exitFriction or puts the saved value back.
 */
using UnityEngine;

public class ModifyFrictionSB : StateMachineBehaviour {

    public Vector2 enterFriction;
    public Vector2 exitFriction;
    public bool useEnterFriction = true;
    public bool useExitFriction = false;
    protected Vector2 prevFriction;
    protected ManlyPhysics physics;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(physics == null)
        {
            // Looked up on the first entry and then cached.
            physics = animator.gameObject.GetComponent<ManlyPhysics>();
        }

        // Saved even when useEnterFriction is false, so exit restores the value in place at entry.
        prevFriction = physics.friction;
        if (useEnterFriction)
        {
            physics.friction = enterFriction;
        }
    }

    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (useExitFriction)
        {
            physics.friction = exitFriction;
        } else
        {
            physics.friction = prevFriction;
        }
    }

}
