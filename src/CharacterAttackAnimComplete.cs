/*
 * When the attack animation state exits, tells the animated character's PlayerController, or else
 * its BotController, to end its attack state.
 */
using UnityEngine;

public class CharacterAttackAnimComplete : StateMachineBehaviour {
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		if (animator.GetComponent<PlayerController>()) {
			animator.GetComponent<PlayerController>().ResetAttackState();
		} else if (animator.GetComponent<BotController>()) {
			animator.GetComponent<BotController>().ResetAttackState();
		}
	}
}
