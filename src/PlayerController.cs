/*
 * Drives a human-controlled character from Rewired input. Update runs the handler for the current
 * state, then turns strafe, move and speed into CharacterController motion. Each action spends a
 * ready flag and sets an animator trigger. The animation-state behaviours then call back into the
 * Reset methods, RangedWeaponShoot and ThrowWeapon, which return the character to stand and re-arm
 * the flags after short Invoke delays. Dashes and knockback ride on the NavMeshAgent's velocity,
 * and walking moves the character only while that velocity is zero. ResetPlayer must run for each
 * spawn, because it binds the Rewired player and arms the flags; CreateRagdoll ends a life and
 * schedules any respawn.
 */
using UnityEngine;
using System.Collections;

public class PlayerController : MonoBehaviour {
	//Core
	public GameData.CharacterState state;
	/// <summary>
	/// Update copies this into the animator's isMoving bool at the end of each frame; the dead
	/// value leaves the bool as it was.
	/// </summary>
	public GameData.CharacterAnimation animationState;
	public Renderer mesh;
	/// <summary>
	/// While the character is alive, these parts stay inert colliders and rigidbodies (see
	/// InitializePlayer); at death their poses are handed, index by index, to the pooled ragdoll.
	/// </summary>
	public GameObject[] bodyParts;
	/// <summary>
	/// Also the Rewired player index and the suffix of LevelControl's RespawnPlayer method name.
	/// </summary>
	[HideInInspector] public int playerNumber;
	public int teamNumber;
	/// <summary>
	/// True for up to 5 s after a spawn; while it is set, the CharacterController and NavMeshAgent
	/// are disabled and Update skips Move.
	/// </summary>
	[HideInInspector] public bool invulnerable;
	/// <summary>
	/// Set by ResetPlayer and cleared by CreateRagdoll; Update does nothing while it is false.
	/// </summary>
	[HideInInspector] public bool active;
	private Animator animComp;
	private CharacterController charControlComp;
	/// <summary>
	/// Its velocity carries rolls, attack lunges and pushbacks; any nonzero value suspends
	/// input-driven Move.
	/// </summary>
	private NavMeshAgent agentComp;
	private AudioSource audioComp;
	/// <summary>
	/// Enabled only while a roll lasts.
	/// </summary>
	public TrailRenderer[] dashEffect;
	public ParticleSystem walkingDustParticles;
	/// <summary>
	/// A pooled particle object shown while invulnerable; it is set back to null when
	/// invulnerability ends.
	/// </summary>
	private GameObject invulnerablityParticles;
	//Weapon
	public Transform meleeWeaponHolder;
	public Transform rangedWeaponHolder;
	/// <summary>
	/// Null after a throw or a death; melee attack, defend and throw all need it.
	/// </summary>
	public GameObject meleeWeapon;
	public GameObject rangedWeapon;
	//Movement
	private Vector3 moveDirection;
	/// <summary>
	/// Raw Rewired axis values, read only in the stand state and zeroed when an action takes over
	/// the motion.
	/// </summary>
	private float strafe;
	private float move;
	/// <summary>
	/// Grows by accelerationSpeed on each stand-state frame with input, up to runSpeed, and drops
	/// to 0 with no input; actions overwrite it.
	/// </summary>
	private float speed;
	/// <summary>
	/// Set in InitializePlayer: acceleration is 0.55 per frame, while run 6, roll 13 and attack 20
	/// are units per second.
	/// </summary>
	private float accelerationSpeed;
	private float runSpeed;
	private float rollSpeed;
	private float attackSpeed;
	/// <summary>
	/// The target rotation that Update lerps toward; aim assistance sets it directly.
	/// </summary>
	private Quaternion rotationDirection;
	//Init
	private bool playerInit;
	//Action
	private bool roll;
	/// <summary>
	/// Together with roll, these are ready flags: an action runs only while its flag is true,
	/// clears the flag, and a delayed Reset method sets it again.
	/// </summary>
	private bool attack;
	private bool defend;
	private bool rangedAttack;
	//Animation
	private int isMovingHash;
	/// <summary>
	/// Animator parameter IDs, hashed once in InitializePlayer.
	/// </summary>
	private int rollHash;
	private int attackHash;
	private int defendHash;
	private int rangedAttackHash;
	private int throwHash;
	//Player
	private Rewired.Player rewiredPlayer;

	void Start() {
		InitializePlayer();
	}

	void Update() {
		// Nothing runs until ResetPlayer sets active, and nothing runs while pausing is disallowed
		// or screenshot mode is on.
		if (active && LevelControl.current.pauseAllowed && !LevelControl.current.screenshotMode) {
			// The pause button is checked before the state switch, so it works in whichever state
			// the character is in.
			if (rewiredPlayer.GetButtonDown("Pause")) {
				LevelControl.current.UpdatePause(playerNumber);
			}

			// Only stand reads input, and roll re-applies the dash each frame. The other states
			// leave strafe, move and speed as the last action set them.
			switch (state) {
				case GameData.CharacterState.stand: {
					PlayerStandState();
					break;
				}

				case GameData.CharacterState.roll: {
					PlayerRollState();
					break;
				}

				case GameData.CharacterState.attack: {
					PlayerAttackState();
					break;
				}

				case GameData.CharacterState.defend: {
					PlayerDefendState();
					break;
				}

				
				case GameData.CharacterState.hit: {
					break;
				}

				case GameData.CharacterState.wait: {		
					break;
				}

				case GameData.CharacterState.dead: {	
					break;
				}
				
				case GameData.CharacterState.debug: {
					break;
				}
			}

			moveDirection.Set(strafe, 0f, move);
			// Normalizing keeps diagonal movement from being faster: input (1, 1) is scaled to
			// length 1 first, so at full speed the character moves 6 units per second, not about
			// 8.5.
			moveDirection = moveDirection.normalized * speed;
			// A lerp factor of Time.timeScale snaps to the target at normal time and stops turning
			// while time is stopped.
			transform.rotation = Quaternion.Lerp(transform.rotation, rotationDirection, 1f * Time.timeScale);
			
			// Move is skipped while invulnerable, because the CharacterController is disabled
			// then. It is also skipped while the agent moves, so walking never mixes with dashes
			// or pushbacks.
			if (!invulnerable && agentComp.velocity == Vector3.zero) {
				charControlComp.Move(moveDirection * Time.deltaTime);
			}

			// Only stand and run change isMoving.
			switch (animationState) {
				case GameData.CharacterAnimation.stand: {
					animComp.SetBool(isMovingHash, false);
					break;
				}

				case GameData.CharacterAnimation.run: {
					animComp.SetBool(isMovingHash, true);
					break;
				}

				case GameData.CharacterAnimation.dead: {
					break;
				}
			}
		}
	}

	//--- STATES ---//
	private void PlayerStandState() {
		// Order matters here. Rotation uses the moveDirection left by the previous frame's Update,
		// since moveDirection is rebuilt only after the state switch. An action can then overwrite
		// the strafe, move and speed just read.
		PlayerMovementInput();
		PlayerMovementAnimation();
		PlayerRotation();
		PlayerAction();
	}

	private void PlayerRollState() {
		// Re-applied every frame, so the dash holds 13 units per second along the current facing
		// until the roll animation exits.
		agentComp.velocity = transform.forward.normalized * rollSpeed;
	}

	private void PlayerAttackState() {}

	private void PlayerDefendState() {}

	//--- MOVEMENT ---//
	private void PlayerMovementInput() {
		strafe = rewiredPlayer.GetAxis("Strafe");
		move = rewiredPlayer.GetAxis("Move");

		// Speed rises by 0.55 per frame while there is input, so full speed arrives on the 11th
		// frame (5.5, then 6.05 clamped to 6); the ramp is faster at higher frame rates.
		if (strafe != 0f || move != 0f) {
			speed += accelerationSpeed;
		} else {
			// Releasing both axes stops the character at once, with no deceleration.
			speed = 0f;
		}

		speed = Mathf.Clamp(speed, 0f, runSpeed);
	}

	private void PlayerMovementAnimation() {
		// Any movement input also ends spawn invulnerability early.
		if (strafe != 0f || move != 0f) {
			animationState = GameData.CharacterAnimation.run;
			DisableInvulnerability();		
		} else {
			animationState = GameData.CharacterAnimation.stand;
		}
	}

	private void PlayerRotation() {
		// With no movement, the target is the current rotation, so the character keeps its facing.
		if (moveDirection.x != 0f || moveDirection.z != 0f) {
			rotationDirection = Quaternion.LookRotation(moveDirection);
			//Freeze up and down rotation
			rotationDirection.x = 0f;
			rotationDirection.z = 0f;
		} else {
			rotationDirection = transform.rotation;
		}
	}

	//--- INPUT ACTIONS ---//
	private void PlayerAction() {
		//Roll
		if (rewiredPlayer.GetButtonDown("Roll")) {
			// The checks run in priority order: roll, attack, advanced attack, defend, shoot,
			// throw. The first pressed input returns even when its ready flag blocks the action,
			// and any pressed action ends invulnerability.
			PlayerRoll();
			DisableInvulnerability();
			return;
		}

		//Attack
		if (rewiredPlayer.GetButtonDown("Attack")) {
			PlayerMeleeAttack(false);
			DisableInvulnerability();
			return;
		}

		//Advanced Attack
		if (rewiredPlayer.GetAxis("AdvancedAttackX") != 0f || rewiredPlayer.GetAxis("AdvancedAttackY") != 0f) {
			// The advanced attack reads the second stick's axes, not a button press, so holding
			// the stick repeats the attack each time the attack flag re-arms.
			PlayerMeleeAttack(true);
			DisableInvulnerability();
			return;
		}

		//Defend
		if (rewiredPlayer.GetButtonDown("Defend")) {
			PlayerDefend();
			DisableInvulnerability();
			return;
		}

		//Ranged Attack
		if (rewiredPlayer.GetButtonDown("Shoot")) {
			PlayerRangedAttack();
			DisableInvulnerability();
			return;
		}

		//Throw
		if (rewiredPlayer.GetButtonDown("Throw")) {
			PlayerThrowWeapon();
			DisableInvulnerability();
			return;
		}
	}

	private void PlayerRoll() {
		if (roll) {
			// The dash starts along the current facing; clearing strafe and move keeps walking
			// input from adding to it.
			agentComp.velocity = Vector3.zero;
			agentComp.velocity = transform.forward.normalized * rollSpeed;
			move = 0f;
			strafe = 0f;
			speed = rollSpeed;

			// Shrinks the capsule to 0.1 high around y 0.25 for the roll; ResetRollState restores
			// it.
			UpdateCharacterController(false);
			UpdateTrailRenderers(true);

			// Stays cleared until ResetRoll runs, 0.3 s after the roll animation exits.
			roll = false;
			state = GameData.CharacterState.roll;
			animComp.SetTrigger(rollHash);
		}
	}

	private void PlayerMeleeAttack(bool advancedAttack) {
		if (meleeWeapon != null && attack) {
			agentComp.velocity = Vector3.zero;
			// The lunge direction comes from the second stick for an advanced attack, otherwise
			// from this frame's movement input; with no movement input, dir stays zero and the
			// attack happens in place.
			Vector3 dir = Vector3.zero;
			
			if (advancedAttack) {
				dir = new Vector3(rewiredPlayer.GetAxis("AdvancedAttackX"), 0f, rewiredPlayer.GetAxis("AdvancedAttackY")).normalized;
				strafe = rewiredPlayer.GetAxis("AdvancedAttackX");
				move = rewiredPlayer.GetAxis("AdvancedAttackY");
				
				// dir is nonzero here, because PlayerAction takes this path only when an advanced
				// axis is nonzero.
				rotationDirection = Quaternion.LookRotation(dir);
				//Freeze up and down rotation
				rotationDirection.x = 0f;
				rotationDirection.z = 0f;
			} else {
				dir = new Vector3(strafe, 0f, move).normalized;
			}
			
			// Lunges at 20 units per second. Zeroing strafe and move makes Update's moveDirection
			// zero, so only the agent moves the character.
			agentComp.velocity = dir * attackSpeed;
			move = 0f;
			strafe = 0f;
			speed = attackSpeed;
		
			attack = false;
			state = GameData.CharacterState.attack;
			animComp.SetTrigger(attackHash);
			// The weapon's attack mode lasts until ResetAttackState deactivates it when the attack
			// animation exits.
			meleeWeapon.GetComponent<MeleeWeaponController>().ActivateAttackMode();
			audioComp.Play();
		}
	}

	private void PlayerDefend() {
		if (meleeWeapon != null && defend) {
			defend = false;
			// Stops walking; ResetDefendState later calls DeactivateDefendMode and re-arms defend
			// 0.2 s after that.
			speed = 0f;
			state = GameData.CharacterState.defend;
			animComp.SetTrigger(defendHash);
			meleeWeapon.GetComponent<MeleeWeaponController>().isDefending = true;
		}
	}

	private void PlayerRangedAttack() {
		if (rangedWeapon != null && rangedAttack) {
			// Aim assistance turns the character toward a target before the trigger, so the shot
			// fired on animation enter uses that facing.
			AimAssistance();
			// All four ready flags are cleared, so no other action starts until RangedWeaponShoot
			// hands them back.
			roll = false;
			attack = false;
			defend = false;
			rangedAttack = false;
			animComp.SetTrigger(rangedAttackHash);
		}
	}

	private void PlayerThrowWeapon() {
		if (meleeWeapon != null) {
			// Locks every action until ThrowWeapon runs from the throw animation and re-arms them.
			roll = false;
			attack = false;
			defend = false;
			rangedAttack = false;
			animComp.SetTrigger(throwHash);
		}
	}

	//--- STATE RESETS ---//
	public void ResetRollState() {
		// Drops any pending Invoke of this method, so a scheduled call cannot run again after the
		// animation's own call.
		CancelInvoke("ResetRollState");

		// The capsule and the trails are restored even when a hit has already replaced the roll
		// state.
		UpdateCharacterController(true);
		UpdateTrailRenderers(false);

		// Only a roll still in progress returns to stand; a hit or a death that replaced it keeps
		// its state.
		if (state == GameData.CharacterState.roll) {
			state = GameData.CharacterState.wait;
			animationState = GameData.CharacterAnimation.stand;
			agentComp.velocity = Vector3.zero;

			ResetStateToStand();
		}

		// The roll flag re-arms 0.3 s later, whatever the state is.
		Invoke("ResetRoll", 0.3f);
	}

	public void ResetAttackState() {
		CancelInvoke("ResetAttackState");

		// The short wait state lasts 0.05 s, during which Update reads no input; then
		// ResetStateToStand restores stand.
		if (state == GameData.CharacterState.attack) {
			state = GameData.CharacterState.wait;
			animationState = GameData.CharacterAnimation.stand;
			agentComp.velocity = Vector3.zero;

			Invoke("ResetStateToStand", 0.05f);
		}

		if (meleeWeapon != null) {
			meleeWeapon.GetComponent<MeleeWeaponController>().DeactivateAttackMode();
		}

		// Attack re-arms 0.3 s after the animation exits, so one attack takes its animation length
		// plus 0.3 s.
		Invoke("ResetAttack", 0.3f);
	}

	public void ResetDefendState() {
		CancelInvoke("ResetDefendState");

		// Unlike attack and roll, defend goes straight back to stand, with no wait state.
		if (state == GameData.CharacterState.defend) { 
			state = GameData.CharacterState.stand;
			animationState = GameData.CharacterAnimation.stand;
		}

		if (meleeWeapon != null) {
			meleeWeapon.GetComponent<MeleeWeaponController>().DeactivateDefendMode();
		}
		Invoke("ResetDefend", 0.2f);
	}

	public void ResetHitState() {
		// Runs 0.15 s after Pushback; if another state, such as dead, has replaced hit, the state
		// is left alone.
		if (state == GameData.CharacterState.hit) {
			agentComp.velocity = Vector3.zero;
			ResetStateToStand();
		}
		// Cancels every pending call, so two pushbacks 0.1 s apart both end 0.15 s after the first
		// one.
		CancelInvoke("ResetHitState");
	}

	private void ResetStateToStand() {
		CancelInvoke("ResetStateToStand");
		// A dead state is never overwritten, even by a delayed reset.
		if (state != GameData.CharacterState.dead) {
			state = GameData.CharacterState.stand;
			animationState = GameData.CharacterAnimation.stand;
		}
	}

	private void ResetRoll() {
		CancelInvoke("ResetDash");
		roll = true;
	}

	public void ResetAttack() {
		CancelInvoke("ResetAttack");
		attack = true;
	}

	public void ResetDefend() {
		CancelInvoke("ResetDefend");
		defend = true;
	}

	//--- RANGED ATTACK ---//
	public void RangedWeaponShoot() {
		CancelInvoke("RangedWeaponShoot");

		// Runs on entering the ranged-attack animation state.
		if (state != GameData.CharacterState.dead && rangedWeapon != null) {
			// With ammo, the weapon fires and rangedAttack re-arms after a delay set by the
			// weapon: 0.25 s for a pistol, 0.4 s for a shotgun, 0.5 s for a grenade launcher and
			// 0.6 s for a bazooka. The other three flags return at once.
			if (rangedWeapon.GetComponent<RangedWeaponController>().ammo > 0) {
				rangedWeapon.GetComponent<RangedWeaponController>().Attack();

				switch (rangedWeapon.GetComponent<RangedWeaponController>().weaponType) {
					case GameData.RangedWeaponType.pistol: {
						Invoke("ResetRangedAttack", 0.25f);
						break;
					}

					case GameData.RangedWeaponType.shotgun: {
						Invoke("ResetRangedAttack", 0.4f);
						break;
					}

					case GameData.RangedWeaponType.grenadeLauncher: {
						Invoke("ResetRangedAttack", 0.5f);
						break;
					}

					case GameData.RangedWeaponType.bazooka: {
						Invoke("ResetRangedAttack", 0.6f);
						break;
					}
				}

				roll = true;
				attack = true;
				defend = true;
			} else {
				attack = true;
				defend = true;
				roll = true;
				rangedAttack = true;
			}
		}
	}

	public void ResetRangedAttack() {
		CancelInvoke("ResetRangedAttack");
		rangedAttack = true;
	}

	//--- THROW WEAPON ---//
	public void ThrowWeapon() {
		CancelInvoke("ThrowWeapon");

		if (state != GameData.CharacterState.dead && meleeWeapon) {
			// The weapon starts 1 unit up and 1 unit ahead of the character, with the character's
			// yaw only, and flies at 12 units per second along the facing.
			meleeWeapon.GetComponent<MeleeWeaponController>().ActivateWeaponThrow((transform.position + Vector3.up) + transform.forward, Quaternion.Euler(0f, transform.eulerAngles.y, 0f), transform.forward * 12f);
			// Without this reference, melee attack, defend and throw stay unavailable until a new
			// weapon is assigned.
			meleeWeapon = null;
			roll = true;
			attack = true;
			defend = true;
			rangedAttack = true;
		}
	}

	//--- INVULNERABILITY ---//
	private void DisableInvulnerability() {
		// Movement or any action also calls this early; the guard makes later calls do nothing.
		if (invulnerable) {
			// When invulnerability ends early, this removes the 5 s timer set by
			// ActivateInvulnerability.
			CancelInvoke("DisableInvulnerability");

			invulnerable = false;
			invulnerablityParticles.SetActive(false);
			invulnerablityParticles = null;
			charControlComp.enabled = true;
			agentComp.enabled = true;
		}
	}

	//--- WALKING DUST ---//
	IEnumerator WalkingDust() {
		// Emits 4 particles every 0.05 s, about 80 per second, while walking or while the agent
		// moves. The loop ends on death, and StopAllCoroutines ends it on disable.
		while (state != GameData.CharacterState.dead) {
			if (speed != 0f  || agentComp.velocity != Vector3.zero) {		
				walkingDustParticles.Emit(4);
			}

			yield return new WaitForSeconds(0.05f);
		}
	}

	//--- SCORE ---//
	public void UpdateScore(int newPointAmount) {
		ScoreController.current.UpdateScore(playerNumber, newPointAmount, teamNumber, transform);
	}

	public void UpdateKillCount(int newKillAmount) {
		ScoreController.current.UpdateKills(playerNumber, teamNumber, newKillAmount);
	}

	private void UpdateDeathCount() {
		ScoreController.current.UpdateDeaths(playerNumber, teamNumber);
		// A death gives a rumble of strength 0.7 lasting 0.15 s.
		VibratePlayerController(0.7f, 0.15f); 
	}

	//--- VIBRATION ---//
	public void VibratePlayerController(float vibrateStrength, float vibrateDuration) {
		//Check if they have a controller
		if (rewiredPlayer.controllers.joystickCount > 0) {
			//Check if it has vibration
			if (rewiredPlayer.controllers.Joysticks[0].supportsVibration) {
				// Only the first joystick rumbles. Cancelling the pending stop first lets a new
				// rumble run its full duration; for Rewired id 2, the LevelControl method is
				// StopControllerVibrating2.
				LevelControl.current.CancelInvoke("StopControllerVibrating" + rewiredPlayer.id);
				
				rewiredPlayer.controllers.Joysticks[0].SetVibration(vibrateStrength, vibrateStrength);				
				LevelControl.current.Invoke("StopControllerVibrating" + rewiredPlayer.id, vibrateDuration);
			}
		}
	}

	//--- RESPAWN ---//
	private void InitializePlayer() {
		// ResetPlayer can run before Start, so both call this; the guard turns the second call
		// into a no-op.
		if (!playerInit) {
			playerInit = true;
			animComp = GetComponent<Animator>();
			charControlComp = GetComponent<CharacterController>();
			agentComp = GetComponent<NavMeshAgent>();
			audioComp = GetComponent<AudioSource>();
			rotationDirection = transform.rotation;
			speed = 0f;
			accelerationSpeed = 0.55f;
			runSpeed = 6f;
			rollSpeed = 13f;
			attackSpeed = 20f;
			isMovingHash = Animator.StringToHash("isMoving");
			rollHash = Animator.StringToHash("roll");
			attackHash = Animator.StringToHash("attack");
			defendHash = Animator.StringToHash("defend");
			rangedAttackHash = Animator.StringToHash("rangedAttack");
			throwHash = Animator.StringToHash("throw");

			for (int i = 0; i < bodyParts.Length; i++) {
				// Living body parts are disabled kinematic triggers, so they neither collide nor
				// fall; they only supply poses to the ragdoll at death.
				bodyParts[i].GetComponent<Collider>().isTrigger = true;
				bodyParts[i].GetComponent<Collider>().enabled = false;
				bodyParts[i].GetComponent<Rigidbody>().isKinematic = true;
				bodyParts[i].GetComponent<Rigidbody>().useGravity = false;
				bodyParts[i].GetComponent<Rigidbody>().detectCollisions = false;
			}
		}
	}

	public void ResetPlayer(int newPlayerNumber, int newTeamNumber, Color newPlayerColor) {
		// Initialization comes first, because ActivateInvulnerability needs the
		// CharacterController component.
		InitializePlayer();
		state = GameData.CharacterState.stand;
		animationState = GameData.CharacterAnimation.stand;
		active = true;
		moveDirection = Vector3.zero;
		roll = true;
		attack = true;
		defend = true;
		rangedAttack = true;
		transform.rotation = transform.rotation;
		UpdateTrailRenderers(false);
		// Each spawn begins with up to 5 s of invulnerability.
		ActivateInvulnerability();

		playerNumber = newPlayerNumber;
		teamNumber = newTeamNumber;
		// The Rewired player is chosen by playerNumber, and its Gameplay maps are re-enabled after
		// CreateRagdoll turned them off.
		rewiredPlayer = Rewired.ReInput.players.GetPlayer(newPlayerNumber);
		rewiredPlayer.controllers.maps.SetMapsEnabled(true, "Gameplay");
		mesh.material.color = newPlayerColor;
		
		// Restarted on every spawn; CreateRagdoll and OnDisable stop it.
		StartCoroutine("WalkingDust");

		GameObject characterSpawnParticle = ObjectPooler.current.GetCharacterSpawnParticle();
		// The pooled spawn effect appears 1 unit above the character's position.
		characterSpawnParticle.transform.position = transform.position + new Vector3(0f, 1f, 0f);
		characterSpawnParticle.SetActive(true);

		//Equip best melee weapon
		AssignMeleeWeapon(ObjectPooler.current.GetKatana());

		//Equip starting weapon for versus mode
		if (GameData.gameMode == GameData.GameMode.versus) {
			// In versus mode, every spawn also gets the configured starting ranged weapon; none
			// leaves the slot unchanged.
			switch(GameData.versusModeStartingWeapon) {
				case GameData.RangedWeaponType.none: {
					break;
				}
				
				case GameData.RangedWeaponType.pistol: {
					AssignRangedWeapon(ObjectPooler.current.GetPistol());
					break;
				}

				case GameData.RangedWeaponType.shotgun: {
					AssignRangedWeapon(ObjectPooler.current.GetShotgun());
					break;
				}

				case GameData.RangedWeaponType.grenadeLauncher: {
					AssignRangedWeapon(ObjectPooler.current.GetGrenadeLauncher());
					break;
				}

				case GameData.RangedWeaponType.bazooka: {
					AssignRangedWeapon(ObjectPooler.current.GetBazooka());
					break;
				}
			}
		}
	}

	private void ActivateInvulnerability() {
		invulnerable = true;
		// Restores the full capsule before disabling it, in case a roll had shrunk it.
		UpdateCharacterController(true);
		// With the controller and agent disabled, Update skips Move, so the character stays in
		// place until invulnerability ends.
		charControlComp.enabled = false;
		agentComp.enabled = false;

		invulnerablityParticles = ObjectPooler.current.GetCharacterInvulnerabilityParticle();
		invulnerablityParticles.transform.position = transform.position;
		invulnerablityParticles.transform.rotation = transform.rotation;
		invulnerablityParticles.SetActive(true);

		// Ends on its own after 5 s, unless movement or an action ends it sooner.
		Invoke("DisableInvulnerability", 5f);
	}

	//--- WEAPON ---//
	public void AssignMeleeWeapon(GameObject newMeleeWeapon) {
		// The held weapon is dropped along the current moveDirection before the new one is taken;
		// newMeleeWeapon is used without a null check.
		if (meleeWeapon != null) {
			meleeWeapon.GetComponent<MeleeWeaponController>().DropWeapon(moveDirection);
			meleeWeapon = null;
		}

		// A pooled weapon may be inactive, so it is activated before Pickup.
		if (!newMeleeWeapon.activeInHierarchy) {
			newMeleeWeapon.SetActive(true);
		}
		
		// The stored reference is whatever Pickup returns.
		meleeWeapon = newMeleeWeapon.GetComponent<MeleeWeaponController>().Pickup(gameObject, meleeWeaponHolder);
	}

	public void AssignRangedWeapon(GameObject newRangedWeapon) {
		if (rangedWeapon != null) {
			// Same sequence as the melee slot: drop along moveDirection, activate, then keep what
			// Pickup returns.
			rangedWeapon.GetComponent<RangedWeaponController>().DropWeapon(moveDirection);
			rangedWeapon = null;
		}

		if (!newRangedWeapon.activeInHierarchy) {
			newRangedWeapon.SetActive(true);
		}
		
		rangedWeapon = newRangedWeapon.GetComponent<RangedWeaponController>().Pickup(gameObject, rangedWeaponHolder);
	}

	//--- PUSHBACK ---//
	public void Pushback(Vector3 newExternalVelocity) {
		// The hit state suspends input while the agent velocity carries the push; ResetHitState
		// ends both after 0.15 s.
		speed = 0f;
		agentComp.velocity = newExternalVelocity;
		state = GameData.CharacterState.hit;
		Invoke("ResetHitState", 0.15f);
	}

	//--- AIM ASSISTANCE ---//
	private void AimAssistance() {
		GameObject target = null;
		// Any hit whose centre is nearer than 100 units can be chosen; the cast itself reaches 50
		// units.
		float targetDistance = 100f;
		
		// Sweeps a box 4 units wide, 1 high and 0.1 deep (half-extents 2, 0.5, 0.05) forward for
		// 50 units against the aim layers.
		RaycastHit[] hits = Physics.BoxCastAll(transform.position, new Vector3(2f, 0.5f, 0.05f), transform.forward, transform.rotation, 50f, LevelControl.current.layerMaskAim);
		for (int i = 0; i < hits.Length; i++) {
			// Compares centre distances, and skips the player's own object.
			if (Vector3.Distance(transform.position, hits[i].transform.position) < targetDistance && hits[i].transform.gameObject != gameObject) {
				// A target counts only if a line between points 1 unit above both centres is not
				// blocked by the solid layers.
				if (!Physics.Linecast(transform.position + Vector3.up, hits[i].transform.position + Vector3.up, LevelControl.current.layerMaskSolid)) {
					target = hits[i].transform.gameObject;
					targetDistance = Vector3.Distance(transform.position, hits[i].transform.position);
				}
			}
		}

		// With no target, the character does not turn.
		AimAssistanceRotation(target);
	}

	private void AimAssistanceRotation(GameObject target) {
		if (target != null) {
			rotationDirection = Quaternion.LookRotation(target.transform.position - transform.position); 
			//Freeze up and down rotation
			rotationDirection.x = 0f;
			rotationDirection.z = 0f;
			
			if (rotationDirection.eulerAngles == Vector3.zero) {
				rotationDirection = transform.rotation;
			}

			// Sets the rotation directly, as well as the target, so the shot fires facing the
			// target without waiting for Update's lerp.
			transform.rotation = rotationDirection;
		}
	}

	//--- UPDATE CHARACTER CONTROLLER ---//
	private void UpdateCharacterController(bool reset) {
		// true gives the standing capsule, 1.8 high and centred at y 1; false gives the 0.1-high
		// roll capsule centred at y 0.25.
		if (reset) {
			charControlComp.center = new Vector3(0f, 1f, 0f);
			charControlComp.height = 1.8f;
		}

		else if (!reset) {
			charControlComp.center = new Vector3(0f, 0.25f, 0f);
			charControlComp.height = 0.1f;
		}
	}

	//--- UPDATE TRAIL RENDERERS ---//
	private void UpdateTrailRenderers(bool activate) {
		for (int i = 0; i < dashEffect.Length; i++) {
			dashEffect[i].enabled = activate;
		}
	}

	//--- CREATE RAGDOLL ---//
	public void CreateRagdoll(Vector3 newExternalVelocity)  {
		// Pending resets and the dust coroutine are stopped first, so nothing alters this
		// character after death.
		CancelInvoke();
		StopAllCoroutines();

		//Delete weapon and drop the weapon
		if (meleeWeapon != null) {
			// Weapons fly off with the character's motion plus the fatal impulse.
			meleeWeapon.GetComponent<MeleeWeaponController>().DropWeapon(moveDirection + newExternalVelocity);
			meleeWeapon = null;
		}

		if (rangedWeapon != null) {
			rangedWeapon.GetComponent<RangedWeaponController>().DropWeapon(moveDirection + newExternalVelocity);
			rangedWeapon = null;
		}

		//Creates the ragdoll
		GameObject ragdoll =  ObjectPooler.current.GetRagdoll();
		ragdoll.transform.position = transform.position;
		ragdoll.transform.rotation = transform.rotation;
		ragdoll.SetActive(true);
		// The ragdoll takes this character's colour and body-part poses.
		ragdoll.GetComponent<RagdollController>().ActivateRagdoll(mesh.material.color, bodyParts, newExternalVelocity);

		LevelControl.current.RemoveFromCharacterList(gameObject);
		// Turning off the Gameplay maps blocks this player's input until ResetPlayer enables them
		// again.
		rewiredPlayer.controllers.maps.SetMapsEnabled(false, "Gameplay");
		// Restores the capsule and the trails, in case death came mid-roll.
		UpdateCharacterController(true);
		UpdateTrailRenderers(false);

		state = GameData.CharacterState.dead;
		animationState = GameData.CharacterAnimation.dead;
		active = false;

		UpdateDeathCount();

		//Respawn or game over
		if (GameData.gameMode == GameData.GameMode.versus) {
			// Respawns are scheduled on LevelControl, because this object is deactivated at the
			// end; modes other than versus schedule none here.
			if (GameData.versusModeMatchType == GameData.MatchType.score) {
				// In score mode the player always respawns after 1 s.
				LevelControl.current.Invoke("RespawnPlayer" + playerNumber, 1f);
			}

			else if (GameData.versusModeMatchType == GameData.MatchType.stock) {
				// Stock mode spends one stock, then respawns only while the team's remaining
				// count, or the player's without teams, is above zero.
				ScoreController.current.UpdateStock(playerNumber, teamNumber);

				if (GameData.teamMode) {
					if (ScoreController.current.teamScores[teamNumber] > 0) {
						LevelControl.current.Invoke("RespawnPlayer" + playerNumber, 1f);
					}
				}

				else {
					if (ScoreController.current.characterScores[playerNumber] > 0) {
						LevelControl.current.Invoke("RespawnPlayer" + playerNumber, 1f);
					}
				}
			}
		}

		// Deactivating comes last and triggers OnDisable.
		gameObject.SetActive(false);
	}

	//--- DISABLE & DESTROY ---//
	void OnDisable() {
		CancelInvoke();
		StopAllCoroutines();
		
		// With the references cleared, a reused object has no weapon for AssignMeleeWeapon or
		// AssignRangedWeapon to drop.
		meleeWeapon = null;
		rangedWeapon = null;
	}

	void OnDestroy() {
		CancelInvoke();
		StopAllCoroutines();
	}
}
