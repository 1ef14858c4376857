/*
 * When the throw animation state is entered, makes the animated character's PlayerController, or
 * else its BotController, release its melee weapon.
 */
using UnityEngine;

public class CharacterThrowWeaponAnimStart : StateMachineBehaviour {
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		if (animator.GetComponent<PlayerController>()) {
			animator.GetComponent<PlayerController>().ThrowWeapon();
		} else if (animator.GetComponent<BotController>()) {
			animator.GetComponent<BotController>().ThrowWeapon();
		}
	}
}
