/*
 * When the roll animation state exits, tells the animated character's PlayerController, or else
 * its BotController, to end its roll state.
 */
using UnityEngine;

public class CharacterRollAnimComplete : StateMachineBehaviour {
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		if (animator.GetComponent<PlayerController>()) {
			animator.GetComponent<PlayerController>().ResetRollState();
		} else if (animator.GetComponent<BotController>()) {
			animator.GetComponent<BotController>().ResetRollState();
		}
	}
}
