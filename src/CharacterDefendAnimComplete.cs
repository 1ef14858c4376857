/*
 * When the defend animation state exits, tells the animated character's PlayerController, or else
 * its BotController, to end its defend state.
 */
using UnityEngine;

public class CharacterDefendAnimComplete : StateMachineBehaviour {
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		if (animator.GetComponent<PlayerController>()) {
			animator.GetComponent<PlayerController>().ResetDefendState();
		} else if (animator.GetComponent<BotController>()) {
			animator.GetComponent<BotController>().ResetDefendState();
		}
	}
}
