/*
 * On entering its state, makes the Animator play stateName on the layer found by looking up
 * layerName.
 */
using UnityEngine;

public class SetStateSB : StateMachineBehaviour {

	public string stateName = string.Empty;
	public string layerName = string.Empty;

	int layerIndex = -1;

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		layerIndex = animator.GetLayerIndex (layerName);

		animator.Play (stateName, layerIndex);
	}
}
