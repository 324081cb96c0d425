using UnityEngine;

/// <summary>
/// Mirror of DisableComponentSB: enables the named component on state enter or exit.
/// </summary>
public class EnableComponentSB : StateMachineBehaviour {
	public string enableOnEnter;
	public string enableOnExit;
	MonoBehaviour enterBehaviour;
	MonoBehaviour exitBehaviour;
	
	
	// OnStateEnter is called before OnStateEnter is called on any state inside this state machine
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		// The lookup is cached after the first success; an unknown name yields null and nothing is
		// enabled.
		if(enableOnEnter.Length > 0 && enterBehaviour == null)
			enterBehaviour = (MonoBehaviour)animator.gameObject.GetComponent(enableOnEnter);
		
		if(enterBehaviour != null)
			enterBehaviour.enabled = true;
	}
	
	// OnStateExit is called before OnStateExit is called on any state inside this state machine
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) 
	{
		if(enableOnExit.Length > 0 && exitBehaviour == null)
			exitBehaviour = (MonoBehaviour)animator.gameObject.GetComponent(enableOnExit);
		
		if(exitBehaviour != null)
			exitBehaviour.enabled = true;
		
	}
}
