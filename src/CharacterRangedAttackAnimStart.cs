/*
 * When the ranged-attack animation state is entered, makes the animated character's
 * PlayerController, or else its BotController, fire its ranged weapon.
 */
using UnityEngine;

public class CharacterRangedAttackAnimStart : StateMachineBehaviour {
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		if (animator.GetComponent<PlayerController>()) {
			animator.GetComponent<PlayerController>().RangedWeaponShoot();
		} else if (animator.GetComponent<BotController>()) {
			animator.GetComponent<BotController>().RangedWeaponShoot();
		}
	}
}
