using UnityEngine;

/// <summary>
/// Disables a component looked up by type name on state enter or exit; an empty name skips it.
/// </summary>
public class DisableComponentSB : StateMachineBehaviour {
	public string disableOnEnter;
	public string disableOnExit;


	MonoBehaviour enterBehaviour;
	MonoBehaviour exitBehaviour;


	// OnStateEnter is called before OnStateEnter is called on any state inside this state machine
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		// The lookup is cached after the first success; an unknown name yields null and nothing is
		// disabled.
		if(disableOnEnter.Length > 0 && enterBehaviour == null)
			enterBehaviour = (MonoBehaviour)animator.gameObject.GetComponent(disableOnEnter);

		if(enterBehaviour != null)
			enterBehaviour.enabled = false;
	}
	
	// OnStateExit is called before OnStateExit is called on any state inside this state machine
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) 
	{
		if(disableOnExit.Length > 0 && exitBehaviour == null)
			exitBehaviour = (MonoBehaviour)animator.gameObject.GetComponent(disableOnExit);

		if(exitBehaviour != null)
			exitBehaviour.enabled = false;
		
	}
}
