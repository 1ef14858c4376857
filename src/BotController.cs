/*
 * Runs one AI-controlled fighter. Each frame, Update dispatches on the state field to a per-state
 * handler, then copies animationState into the Animator's moving flag. Actions are never taken at
 * once: DelayedActionInit parks the bot in the delay state, and a timed Invoke of DelayedAction
 * later runs the chosen roll, defend, melee, ranged or throw routine. The roll, attack, defend and
 * rangedAttack booleans act as cooldown gates. Action routines close them, and the public
 * Reset*State, RangedWeaponShoot and ThrowWeapon methods, together with Invoke-scheduled helpers,
 * reopen them. ResetBot must run before the bot acts; it starts the CheckLevel polling coroutine,
 * and CreateRagdoll ends the life and schedules any respawn.
 */
using UnityEngine;
using System.Collections;

public class BotController : MonoBehaviour {

	public GameData.BotType type;
	public GameData.CharacterState state;
	public GameData.CharacterAnimation animationState;
	public Renderer mesh;
	/// <summary>
	/// InitializeBot makes every part a disabled kinematic trigger with no gravity, and
	/// CreateRagdoll hands the array to the pooled ragdoll.
	/// </summary>
	public GameObject[] bodyParts;
	/// <summary>
	/// UpdateTrailRenderers enables these only while a roll is in progress.
	/// </summary>
	public TrailRenderer[] dashEffect;
	public ParticleSystem walkingDustParticles;
	public Transform meleeWeaponHolder;
	public Transform rangedWeaponHolder;
	public GameObject meleeWeapon;
	public GameObject rangedWeapon; 

	/// <summary>
	/// The current opponent. It is set only by AssignNewTarget and cleared by ResetBotToStand;
	/// targetType says which controller reference below belongs to it.
	/// </summary>
	[HideInInspector]
	public GameObject target;
	[HideInInspector]
	public int botNumber;
	public int teamNumber;

	GameObject pickupItem;

	/// <summary>
	/// A value of 1 means targetPlayerControllerScript is valid and 2 means
	/// targetBotControllerScript is valid. Any other value makes IsTargetAlive return false with a
	/// warning.
	/// </summary>
	int targetType;
	/// <summary>
	/// True from ResetBot until DelayBotStart 0.6 s later. FindNewTarget and CheckForCloserTargets
	/// skip characters marked invulnerable.
	/// </summary>
	[HideInInspector]
	public bool invulnerable;
	/// <summary>
	/// Update does nothing while this is false. ResetBot sets it and CreateRagdoll clears it.
	/// </summary>
	[HideInInspector]
	public bool active;

	PlayerController targetPlayerControllerScript;
	BotController targetBotControllerScript;

	Animator animComp;
	CapsuleCollider colliderComp;
	NavMeshAgent agentComp;
	AudioSource audioComp;

	/// <summary>
	/// These are set once in InitializeBot: 6 for running, 13 for the roll dash and 20 for the
	/// melee lunge.
	/// </summary>
	float runSpeed;
	float rollSpeed;
	float attackSpeed;

	/// <summary>
	/// Both Start and ResetBot call InitializeBot; this flag makes the component lookup happen only
	/// once.
	/// </summary>
	bool botInit;
	/// <summary>
	/// Cooldown gates: true means the action may start. Action routines clear them, and timed reset
	/// methods set them again.
	/// </summary>
	bool roll;
	bool attack;
	bool defend;
	bool rangedAttack;
	/// <summary>
	/// Action code read by DelayedAction: 1 roll, 2 side roll, 3 defend, 4 melee, 5 ranged, 6
	/// throw. It is reset to 0 after use.
	/// </summary>
	int delayedAction;
	/// <summary>
	/// Seconds between queuing an action and running it; UpdateBotType sets it to 0.1.
	/// </summary>
	float delayedActionSpeed;

	// Bot AI settings
	int rollChance;
	/// <summary>
	/// These are cumulative upper bounds on a 0–99 roll, built by UpdateBotAI. With the normal
	/// settings they are 11, 26 and 56.
	/// </summary>
	int shootChance;
	int defendChance;

	/// <summary>
	/// Animator parameter hashes, computed once in InitializeBot so that triggers are not looked up
	/// by string.
	/// </summary>
	int isMovingHash;
	int rollHash;
	int attackHash;
	int defendHash;
	int rangedAttackHash;
	int throwHash;

	void Start () {
		InitializeBot ();
	}

	void Update () {
		// Bots freeze while inactive, while the level controller reports pauseAllowed as false, or
		// in screenshot mode.
		if (!active || !LevelControl.current.pauseAllowed || LevelControl.current.screenshotMode) {
			return;
		}

		// States with empty cases are timed. They end only when an Invoke-scheduled method or an
		// outside call changes state.
		switch (state) {
            case GameData.CharacterState.stand:
                BotStandState();
				break;
            case GameData.CharacterState.roll:
                BotRollState();
				break;
            case GameData.CharacterState.attack:
				break;
            case GameData.CharacterState.defend:
				break;
            case GameData.CharacterState.hit:
				break;
            case GameData.CharacterState.wait:
				break;
            case GameData.CharacterState.delay:
				break;
            case GameData.CharacterState.pickUp:
                BotPickUpState();
				break;
            case GameData.CharacterState.chase:
                BotChaseState();
				break;
            case GameData.CharacterState.fight:
                BotFightState();
				break;
            case GameData.CharacterState.dead:
				break;
            case GameData.CharacterState.debug:
				break;
		}

		// Only stand and run touch the Animator; for dead, isMoving keeps its last value.
		switch (animationState) {
            case GameData.CharacterAnimation.stand:
                animComp.SetBool(isMovingHash, false);
				break;
            case GameData.CharacterAnimation.run:
                animComp.SetBool(isMovingHash, true);
				break;
			case GameData.CharacterAnimation.dead:
				break;
		}
	}

	/** Bot Control States */

    void BotStandState() {
		// The bot moves to chase only once a live target exists. Otherwise it tries to pick one
		// and stays in stand until a later frame succeeds.
		if (IsTargetAlive ()) {
            state = GameData.CharacterState.chase;
			animationState = GameData.CharacterAnimation.stand;
		} else {
			FindNewTarget ();
		}
	}

	void BotRollState() {
		// Re-applied every frame, so the dash keeps rollSpeed along the facing direction until
		// ResetRollState changes the state.
		agentComp.velocity = transform.forward.normalized * rollSpeed;
	}

    void BotPickUpState() {
		// If the item has become inactive, the pickup is dropped. pickupItem is cleared first
		// because ResetBotToStand leaves pickUp only when it is null.
		if (!pickupItem.activeInHierarchy) {
			pickupItem = null;
			ResetBotToStand ();
		} else {
			if (pickupItem.CompareTag ("MeleeWeapon")) {
				// The bot gives up if it already has a melee weapon or if another character now
				// holds this one. Items with other tags are neither pursued nor abandoned here.
				if (meleeWeapon != null || pickupItem.GetComponent<MeleeWeaponController>().weaponHolder != null) {
					pickupItem = null;
					ResetBotToStand ();
					return;
				} else {
					agentComp.SetDestination (pickupItem.transform.position);
					agentComp.speed = runSpeed;
					animationState = GameData.CharacterAnimation.run;
				}
			}
		}
	}

	void BotChaseState() {
		if (!IsTargetAlive ()) {
			ResetBotToStand ();
			return;
		}

		float distance = Vector3.Distance (target.transform.position, transform.position);
		// A gap of more than 4 units, or any solid geometry between points one unit above each
		// character, means the bot must keep closing in.
		if (distance > 4 || Physics.Linecast (target.transform.position + Vector3.up, transform.position + Vector3.up, LevelControl.current.layerMaskSolid, QueryTriggerInteraction.Ignore)) {
			// Beyond 8 units, with roll off cooldown, there is a 1-in-10 chance per frame to queue
			// a forward roll.
			if (distance > 8 && roll && Random.Range (0, 10) == 0) {
				DelayedActionInit (1);
			} else {
				// Otherwise there is a 1-in-120 chance per frame to queue a shot. The second
				// Linecast demands a clear line, because the outer test may have passed on
				// distance alone.
				if (rangedAttack && Random.Range (0, 120) == 0 && !Physics.Linecast (target.transform.position + Vector3.up, transform.position + Vector3.up, LevelControl.current.layerMaskSolid, QueryTriggerInteraction.Ignore)) {
					DelayedActionInit (5);
				} else {
					agentComp.SetDestination (target.transform.position);
					agentComp.speed = runSpeed;
					animationState = GameData.CharacterAnimation.run;
				}
			}
		} else {
			// Within 4 units and in sight, the bot stops and switches to fight.
			agentComp.speed = 0;
            state = GameData.CharacterState.fight;
			animationState = GameData.CharacterAnimation.stand;
		}
	}

	void BotFightState() {
		if (!IsTargetAlive ()) {
			ResetBotToStand ();
			return;
		}

		// This is the same range and sight test as in BotChaseState; failing it sends the bot back
		// to chase.
		if (Vector3.Distance (target.transform.position, transform.position) > 4 || Physics.Linecast (target.transform.position + Vector3.up, transform.position + Vector3.up, LevelControl.current.layerMaskSolid, QueryTriggerInteraction.Ignore)) {
			agentComp.SetDestination (target.transform.position);
			agentComp.speed = runSpeed;
            state = GameData.CharacterState.chase;
			animationState = GameData.CharacterAnimation.run;
			return;
		}

		RotateToTarget ();

        // When the target is mid-attack, the bot reacts with the weighted ChooseRandomAction,
        // which can roll or defend. Otherwise it always attacks in some form.
        if (targetType == 1 && targetPlayerControllerScript.state == GameData.CharacterState.attack
            || targetType == 2 && targetBotControllerScript.state == GameData.CharacterState.attack) {
			ChooseRandomAction ();
		} else {
            // Range 0–39: 0 throws (1 in 40), 1–11 try a ranged attack (11 in 40), and 12–39 swing
            // the melee weapon (28 in 40).
            int random = Random.Range (0, 40);
            if (random == 0) {
                DelayedActionInit (6); // Throw
            } else if (random < 12) {
                DelayedActionInit (5); // Attack ranged (if available)
            } else {
                DelayedActionInit (4); // Attack melee
            }
        }
	}

	/** Bot Actions/Decisions */

	void BotRoll() {
        // Speed is zeroed and velocity replaced by the dash. The collider shrinks to a short, low
        // capsule and the trails turn on. ResetRollState later undoes all of this and reopens roll
        // after 0.4 s.
        if (roll) {
            agentComp.speed = 0;
            agentComp.velocity = Vector3.zero;
            agentComp.velocity = transform.forward.normalized * rollSpeed;

            UpdateCollider(false);
            UpdateTrailRenderers(true);

            roll = false;

            state = GameData.CharacterState.roll;
            animComp.SetTrigger(rollHash);
        } else {
            ResetBotToStand();
        }
	}

	/// <summary>
	/// This needs both a weapon and the open attack gate. The bot lunges forward at attackSpeed
	/// with the weapon armed until ResetAttackState disarms it.
	/// </summary>
	void BotMeleeAttack() {
		if (meleeWeapon != null && attack) {
			agentComp.speed = 0;

			attack = false;
			
			state = GameData.CharacterState.attack;
			animComp.SetTrigger(attackHash);

			agentComp.velocity = transform.forward.normalized * attackSpeed;

			meleeWeapon.GetComponent<MeleeWeaponController>().ActivateAttackMode();

            audioComp.Play();
		} else {
			ResetBotToStand ();
		}
	}

	/// <summary>
	/// This sets the weapon's isDefending flag. ResetDefendState later calls DeactivateDefendMode
	/// and reopens the gates.
	/// </summary>
	void BotDefend() {
		if (meleeWeapon != null && defend) {
			defend = false;

			agentComp.speed = 0;

            state = GameData.CharacterState.defend;
			animComp.SetTrigger(defendHash);

			meleeWeapon.GetComponent<MeleeWeaponController>().isDefending = true;
		} else {
			ResetBotToStand();
		}
	}

	void BotRangedAttack() {
		if (rangedWeapon != null && rangedAttack) {
			// With an empty weapon the bot gives up this action and returns to stand.
			if (rangedWeapon.GetComponent<RangedWeaponController> ().ammo <= 0) {
				ResetBotToStand();
				return;
			}

			RotateToTarget();

			// This adds up to 5 degrees of yaw either way, so shots are not perfectly aimed.
			float randomTrajectory = Random.Range(-5.0f, 5.0f);
			transform.rotation = Quaternion.Euler (transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y + randomTrajectory, transform.rotation.eulerAngles.z);

			// All four gates close together; ResetRangedAttack, scheduled by RangedWeaponShoot,
			// reopens them. The state stays delay, so DelayedAction returns the bot to stand right
			// after this.
			attack = false;
			defend = false;
			roll = false;
			rangedAttack = false;
			animComp.SetTrigger (rangedAttackHash);
		} else {
			ResetBotToStand ();
		}
	}

	/// <summary>
	/// The launch itself happens in ThrowWeapon. This method only faces the target, closes the
	/// gates and fires the throw trigger.
	/// </summary>
	void BotThrowWeapon() {
		if (meleeWeapon != null) {
			RotateToTarget();

			attack = false;
			defend = false;
			roll = false;
			rangedAttack = false;
			animComp.SetTrigger(throwHash);
		} else {
			ResetBotToStand();
		}
	}

	/// <summary>
	/// Runs 0.6 s after ResetBot and ends spawn invulnerability. In versus mode it also forces the
	/// normal bot type and the stand state, from which BotStandState looks for a target.
	/// </summary>
	void DelayBotStart () {
		CancelInvoke ("DelayBotStart");
		invulnerable = false;
		FindNewTarget ();

        if (GameData.gameMode == GameData.GameMode.versus) {
            type = GameData.BotType.normal;
            state = GameData.CharacterState.stand;
			animationState = GameData.CharacterAnimation.stand;
        }
	}

	/** State Reset Methods */
	
	public void ResetRollState () {
		CancelInvoke ("ResetRollState");

		// The collider and trails are always restored; the state only if still rolling, since a
		// hit or death during the roll has already replaced it.
		UpdateCollider (true);
		UpdateTrailRenderers (false);

        if (state == GameData.CharacterState.roll) {
            state = GameData.CharacterState.wait;
			animationState = GameData.CharacterAnimation.stand;

			agentComp.velocity = Vector3.zero;

			Invoke ("ResetStateToStand", 0.05f);
		}

		// Attack and defend are closed here and reopen after 0.1 s; roll reopens after 0.4 s.
		Invoke ("ResetRoll", 0.4f);
		attack = false;
		Invoke ("ResetAttack", 0.1f);
		defend = false;
		Invoke ("ResetDefend", 0.1f);
	}

	/// <summary>
	/// Called to end a melee swing. The bot waits 0.1 s before standing, and attack stays closed
	/// for 0.5 s after the swing.
	/// </summary>
	public void ResetAttackState () {
		CancelInvoke ("ResetAttackState");

        if (state == GameData.CharacterState.attack) {
            state = GameData.CharacterState.wait;
			animationState = GameData.CharacterAnimation.stand;

			agentComp.velocity = Vector3.zero;

			Invoke ("ResetStateToStand", 0.1f);
		}

		if (meleeWeapon != null) {
			meleeWeapon.GetComponent<MeleeWeaponController>().DeactivateAttackMode();
		}

		defend = false;
		Invoke ("ResetDefend", 0.1f);

		Invoke ("ResetAttack", 0.5f);
	}

	public void ResetDefendState () {
		CancelInvoke ("ResetDefendState");

        // Unlike roll and attack, defend does not pass through wait. The state stays defend until
        // stand follows 0.1 s later.
        if (state == GameData.CharacterState.defend) {
			Invoke ("ResetStateToStand", 0.1f);
		}
		
		if (meleeWeapon != null) {
			meleeWeapon.GetComponent<MeleeWeaponController>().DeactivateDefendMode();
		}

		attack = false;
		// Attack reopens after 0.2 s and defend after 0.3 s.
		Invoke ("ResetAttack", 0.2f);
		
		Invoke ("ResetDefend", 0.3f);
	}

	/// <summary>
	/// Pushback schedules this 0.15 s after a hit. Stand follows 0.08 s later, but only if nothing
	/// has replaced the hit state in the meantime.
	/// </summary>
	public void ResetHitState() {
		CancelInvoke ("ResetHitState");
        if (state == GameData.CharacterState.hit) {
			agentComp.velocity = Vector3.zero;
			Invoke("ResetStateToStand", 0.08f);
        }
	}

	void ResetStateToStand () {
		// Each scheduled method first cancels its own pending Invokes, so several overlapping
		// schedules collapse into this one run.
		CancelInvoke ("ResetStateToStand");

        // A dead bot is never returned to stand by a late timer.
        if (state != GameData.CharacterState.dead) {
            state = GameData.CharacterState.stand;
			animationState = GameData.CharacterAnimation.stand;
			
			if (IsTargetAlive ()) {
				RotateToTarget ();
			}
		}
	}

	void ResetRoll () {
		CancelInvoke ("ResetRoll");
		roll = true;
	}

	void ResetAttack () {
		CancelInvoke ("ResetAttack");
		attack = true;
	}

	/// <summary>
	/// Does the actual firing. The cooldown before all gates reopen grows with the weapon type,
	/// from 0.3 s for the pistol to 0.65 s for the bazooka.
	/// </summary>
	public void RangedWeaponShoot () {
		CancelInvoke ("RangedWeaponShoot");
		if (state != GameData.CharacterState.dead && rangedWeapon != null) {
			rangedWeapon.GetComponent<RangedWeaponController> ().Attack ();

			switch (rangedWeapon.GetComponent<RangedWeaponController> ().weaponType) {
				case GameData.RangedWeaponType.pistol:
					Invoke ("ResetRangedAttack", 0.3f);
					break;
				case GameData.RangedWeaponType.shotgun:
					Invoke ("ResetRangedAttack", 0.45f);
					break;
				case GameData.RangedWeaponType.grenadeLauncher:
					Invoke ("ResetRangedAttack", 0.55f);
					break;
				case GameData.RangedWeaponType.bazooka:
					Invoke ("ResetRangedAttack", 0.65f);
					break;
			}
		}
	}

	public void ResetRangedAttack () {
		CancelInvoke ("ResetRangedAttack");
		roll = true;
		attack = true;
		defend = true;
		rangedAttack = true;
	}

	void ResetDefend () {
		CancelInvoke ("ResetDefend");
		defend = true;
	}

	/// <summary>
	/// Launches the held weapon from one unit up and one unit forward, yawed to match the bot, at
	/// 12 units per second along its facing. It then forgets the weapon and reopens every gate, so
	/// FindNewWeapon will later look for a free one.
	/// </summary>
	public void ThrowWeapon () {
		CancelInvoke("ThrowWeapon");
		if (state != GameData.CharacterState.dead && meleeWeapon != null) {
			meleeWeapon.GetComponent<MeleeWeaponController> ().ActivateWeaponThrow (transform.position + Vector3.up + transform.forward, Quaternion.Euler (0, transform.eulerAngles.y, 0), transform.forward * 12);
			meleeWeapon = null;

			roll = true;
			attack = true;
			defend = true;
			rangedAttack = true;
		}
	}
	
	void DelayedAction () {
		// Any duplicate pending run is cancelled, so each queued action runs once.
		CancelInvoke ("DelayedAction");

		switch (delayedAction) {
			case 1: // roll
				BotRoll ();
				break;
			// The bot turns 60 degrees one way or the other at even odds before rolling. If roll
			// is closed, nothing happens and the bot stays in delay.
			case 2: // side roll
				if (roll) {
					if (Random.Range (0, 2) == 0) {
						Quaternion directionLeft = transform.rotation;
						directionLeft.eulerAngles = new Vector3 (transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y + 60f, transform.rotation.eulerAngles.z);
						transform.rotation = directionLeft;
					} else {
						Quaternion directionRight = transform.rotation;
						directionRight.eulerAngles = new Vector3 (transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y - 60f, transform.rotation.eulerAngles.z);
						transform.rotation = directionRight;
					}
					BotRoll();
				}
				break;
			case 3: // defend
				BotDefend ();
				break;
			case 4: // melee attack
				BotMeleeAttack ();
				break;
			case 5: // ranged attack
				BotRangedAttack ();
				break;
			case 6: // throw
				BotThrowWeapon ();
				break;
			default:
				Debug.LogError ("Incorrect delayed action selected");
				break;
		}

		delayedAction = 0;

        // Actions that leave the state at delay (ranged, throw, a skipped side roll) end here. The
        // bot returns to stand, which also clears its target.
        if (state == GameData.CharacterState.delay) {
			ResetBotToStand ();
		}
	}

	/// <summary>
	/// Started by ResetBot and runs every 0.05 s until death. It emits 4 dust particles while
	/// moving, then polls weapons, projectiles and targets in that order. If the weapon search
	/// switches to pickUp, the other two polls do nothing for that tick.
	/// </summary>
	IEnumerator CheckLevel () {
		while (state != GameData.CharacterState.dead) {
			if (agentComp.speed != 0 || agentComp.velocity != Vector3.zero) {
				walkingDustParticles.Emit (4);
			}

			FindNewWeapon ();
			CheckForProjectiles ();
			CheckForCloserTargets ();

			yield return new WaitForSeconds (0.05f);
		}
	}

	public void UpdateScore (int newPointAmount) {
		// Forwards the bot's own number, team and transform along with the points.
		ScoreController.current.UpdateScore (botNumber, newPointAmount, teamNumber, transform);
	}

	public void UpdateKillCount (int newKillAmount) {
		ScoreController.current.UpdateKills(botNumber, teamNumber, newKillAmount);
	}

	void UpdateDeathCount () {
		ScoreController.current.UpdateDeaths (botNumber, teamNumber);
	}

	/** Bot Initialization */
	
	void InitializeBot () {
		if (!botInit) {
			botInit = true;

			animComp = GetComponent<Animator> ();
			colliderComp = GetComponent<CapsuleCollider> ();
			agentComp = GetComponent<NavMeshAgent> ();
			audioComp = GetComponent<AudioSource> ();

			runSpeed = 6.0f;
			rollSpeed = 13.0f;
			attackSpeed = 20.0f;

			isMovingHash = Animator.StringToHash ("isMoving");
			rollHash = Animator.StringToHash("roll");
			attackHash = Animator.StringToHash("attack");
			defendHash = Animator.StringToHash("defend");
			rangedAttackHash = Animator.StringToHash("rangedAttack");
			throwHash = Animator.StringToHash("throw");

			// Body parts start as inert, disabled triggers so they do not interfere with the live
			// capsule.
			for (int i = 0; i < bodyParts.Length; i++) {
				bodyParts[i].GetComponent<Collider>().isTrigger = true;
				bodyParts[i].GetComponent<Collider>().enabled = false;
				bodyParts[i].GetComponent<Rigidbody>().isKinematic = true;
				bodyParts[i].GetComponent<Rigidbody>().useGravity = false;
				bodyParts[i].GetComponent<Rigidbody>().detectCollisions = false;
			}
		}
	}

	/** Bot Reset */

	public void ResetBot (int newBotNumber, int newTeamNumber, Color newBotColor, GameData.BotType newBotType) {
		// Respawn entry point: the bot starts in wait and invulnerable, with every gate open.
		InitializeBot ();
        state = GameData.CharacterState.wait;
		animationState = GameData.CharacterAnimation.stand;
		invulnerable = true;
		active = true;
		roll = true;
		attack = true;
		defend = true;
		rangedAttack = true;

		UpdateTrailRenderers (false);
		UpdateCollider (true);

		botNumber = newBotNumber;
		teamNumber = newTeamNumber;

		UpdateBotType (newBotType);

		mesh.material.color = newBotColor;

		GameObject spawnParticles = ObjectPooler.current.GetCharacterSpawnParticle ();
		spawnParticles.transform.position = transform.position + new Vector3 (0, 1, 0);
		spawnParticles.SetActive (true);

		// Every spawn takes a pooled katana; AssignMeleeWeapon drops any melee weapon still held.
		AssignMeleeWeapon (ObjectPooler.current.GetKatana ());

        // In versus mode a ranged weapon is added according to the chosen starting weapon; none
        // adds nothing.
        if (GameData.gameMode == GameData.GameMode.versus) {
            switch (GameData.versusModeStartingWeapon) {
				case GameData.RangedWeaponType.none:
					break;
				case GameData.RangedWeaponType.pistol:
					AssignRangedWeapon(ObjectPooler.current.GetPistol());
					break;
				case GameData.RangedWeaponType.shotgun:
					AssignRangedWeapon(ObjectPooler.current.GetShotgun());
					break;
				case GameData.RangedWeaponType.grenadeLauncher:
					AssignRangedWeapon(ObjectPooler.current.GetGrenadeLauncher());
					break;
				case GameData.RangedWeaponType.bazooka:
					AssignRangedWeapon(ObjectPooler.current.GetBazooka());
					break;
            }
        }

		Invoke ("DelayBotStart", 0.6f);
		// OnDisable stopped all coroutines when the bot died, so this starts the polling loop
		// afresh.
		StartCoroutine (CheckLevel ());
	}

	void UpdateBotType (GameData.BotType newBotType) {
		type = newBotType;

		// Only the normal type configures the AI chances. The other types log an error and leave
		// the chances as they were.
		switch (type) {
			case GameData.BotType.normal: // standard bot
				UpdateBotAI(10, 15, 30);
				break;
			case GameData.BotType.dash:
				Debug.LogError ("Bot type not created");
				break;
			case GameData.BotType.defend:
				Debug.LogError("Bot type not created");
				break;
			case GameData.BotType.melee:
				Debug.LogError ("Bot type not created");
				break;
			case GameData.BotType.range:
				Debug.LogError ("Bot type not created");
				break;
		}

		// This applies to every type, including those that logged an error.
		delayedActionSpeed = 0.1f;
	}

	/// <summary>
	/// The percentages are laid end to end after a reserved 0. For example, (10, 15, 30) gives 11,
	/// 26 and 56.
	/// </summary>
	void UpdateBotAI (int newRollPercentage, int newShootPercentage, int newDefendPercentage) {
		rollChance = 1 + newRollPercentage;
		shootChance = 1 + newRollPercentage + newShootPercentage;
		defendChance = 1 + newRollPercentage + newShootPercentage + newDefendPercentage;
	}

	void ChooseRandomAction () {
		// With the normal thresholds: 0 does nothing (1%), 1–10 side roll (10%), 11–25 ranged
		// (15%), 26–55 defend (30%), and 56–99 melee (44%).
		int random = Random.Range (0, 100);
		if (random == 0) { // nothing
		} else if (random < rollChance) { // roll
			DelayedActionInit (2);
		} else if (random < shootChance) { // ranged attack
			DelayedActionInit (5);
		} else if (random < defendChance) { // defend
			DelayedActionInit (3);
		} else { // attack
			DelayedActionInit (4);
		}
	}

	/// <summary>
	/// Freezes the bot in delay with speed 0. Update ignores delay, so the bot does nothing until
	/// DelayedAction fires after delayedActionSpeed.
	/// </summary>
	void DelayedActionInit (int newBotDelayedAction) {
		delayedAction = newBotDelayedAction;
        state = GameData.CharacterState.delay;
		agentComp.speed = 0;
		Invoke ("DelayedAction", delayedActionSpeed);
	}

	/** Bot Assist Methods */

	bool IsTargetAlive () {
		// When the level is over or there is no target, no target counts as alive.
		if (!LevelControl.current.levelOngoing || target == null) {
			return false;
		}

		bool alive = true;

		switch (targetType) {
			case 1: // player
                if (targetPlayerControllerScript.state == GameData.CharacterState.dead) {
					alive = false;
				}
				break;
			case 2: // bot
                if (targetBotControllerScript.state == GameData.CharacterState.dead) {
					alive = false;
				}
				break;
			default: // targetType 0 (no target type is set)
				alive = false;
				Debug.LogWarning ("Error - target type incorrect or not set.");
				break;
		}

		return alive;
	}

	void ResetBotToStand () {
		// Dropping the target means stand will choose a fresh one on the next frame.
		target = null;
		agentComp.speed = 0;

        // This is true unless the bot is in pickUp with an item still set, so a pending pickup is
        // never interrupted here.
        if (state != GameData.CharacterState.pickUp || state == GameData.CharacterState.pickUp && pickupItem == null) {
            state = GameData.CharacterState.stand;
			animationState = GameData.CharacterAnimation.stand;
		}
	}

	/// <summary>
	/// Only the controller reference matching the new type is refreshed, and targetType selects
	/// which one is read. The bot turns to face the target at once only in stand, chase or fight.
	/// </summary>
	void AssignNewTarget (bool isNewTargetPlayer, GameObject newTarget) {

		if (isNewTargetPlayer) {
			target = newTarget;
			targetType = 1;
			targetPlayerControllerScript = target.GetComponent<PlayerController>();
		} else {
			target = newTarget;
			targetType = 2;
			targetBotControllerScript = target.GetComponent<BotController>();
		}

        if (state == GameData.CharacterState.stand || state == GameData.CharacterState.chase || state == GameData.CharacterState.fight) {
			RotateToTarget ();
		}
	}

	/// <summary>
	/// Samples random entries of the character list up to 100 times. It accepts the first one that
	/// is not itself, not invulnerable, not dead, and on another team when team mode is on. If none
	/// qualifies, target is left unchanged.
	/// </summary>
	void FindNewTarget () {
		if (!LevelControl.current.levelOngoing) {
			return;
		}

        if (state != GameData.CharacterState.stand && state != GameData.CharacterState.chase && state != GameData.CharacterState.fight) {
			return;
		}

		bool foundTarget = false;
		int targetTestCount = 0;

		while (!foundTarget && targetTestCount < 100) {
			targetTestCount ++; // Prevents forever loop. Only loops 100 times to find a valid target

			GameObject characterToCheck = LevelControl.current.characters [Random.Range (0, LevelControl.current.characters.Length)];
			
			if (characterToCheck != null && characterToCheck != gameObject) {
				if (characterToCheck.CompareTag ("Player") && !characterToCheck.GetComponent<PlayerController>().invulnerable && characterToCheck.GetComponent<PlayerController>().state != GameData.CharacterState.dead) {
					if (!GameData.teamMode || (GameData.teamMode && teamNumber != characterToCheck.GetComponent<PlayerController>().teamNumber)) {
						AssignNewTarget (true, characterToCheck);
						foundTarget = true;
						// Ends this pass; the loop condition then exits because foundTarget is
						// true.
						continue;
					}
				}

				if (characterToCheck.CompareTag ("Bot") && !characterToCheck.GetComponent<BotController>().invulnerable && characterToCheck.GetComponent<BotController>().state != GameData.CharacterState.dead) {
					if (!GameData.teamMode || (GameData.teamMode && teamNumber != characterToCheck.GetComponent<BotController>().teamNumber)) {
						AssignNewTarget (false, characterToCheck);
						foundTarget = true;
					}
				}
			}
		}
	}

	/// <summary>
	/// Switches to any eligible character at least 1 unit closer than the current target, but only
	/// when more than 2 characters are alive. For example, with a target 10 units away, someone at
	/// 8.5 qualifies and someone at 9.5 does not. The first match in list order wins, not the
	/// nearest.
	/// </summary>
	void CheckForCloserTargets () {
		if (IsTargetAlive ()) {
                if (state != GameData.CharacterState.stand && state != GameData.CharacterState.chase && state != GameData.CharacterState.fight) {
					return;
				}

				if (LevelControl.current.charactersAlive > 2) {
					for (int i = 0; i < LevelControl.current.characters.Length; i++) {
						if (LevelControl.current.characters [i] != null && LevelControl.current.characters [i] != gameObject && LevelControl.current.characters [i] != target && Vector3.Distance (transform.position, LevelControl.current.characters [i].transform.position) < Vector3.Distance (transform.position, target.transform.position) - 1) {			
							if (LevelControl.current.characters [i].CompareTag ("Player")) {
								if (!GameData.teamMode || (GameData.teamMode && teamNumber != LevelControl.current.characters [i].GetComponent<PlayerController>().teamNumber)) {
                                    if (LevelControl.current.characters[i].GetComponent<PlayerController>().state != GameData.CharacterState.dead &&
                                        !LevelControl.current.characters[i].GetComponent<PlayerController>().invulnerable) {
										AssignNewTarget (true, LevelControl.current.characters [i]);
										return;
									}
								}
							} else {
								if (!GameData.teamMode || (GameData.teamMode && teamNumber != LevelControl.current.characters [i].GetComponent<BotController>().teamNumber)) {
                                if (LevelControl.current.characters[i].GetComponent<BotController>().state != GameData.CharacterState.dead &&
                                    !LevelControl.current.characters[i].GetComponent<BotController>().invulnerable) {
										AssignNewTarget (false, LevelControl.current.characters [i]);
										return;
									}
								}
							}
						}
					}
				}
		} else {
			ResetBotToStand ();
		}
	}

	/// <summary>
	/// Only an unarmed bot in a seeking state looks for a melee weapon. It takes the first free one
	/// returned by the tag search, not the nearest, and ranged weapons are never sought here.
	/// </summary>
	void FindNewWeapon () {
        if (state != GameData.CharacterState.stand && state != GameData.CharacterState.chase && state != GameData.CharacterState.fight) {
			return;
		}

		// Melee weapons
		if (meleeWeapon == null) {
			GameObject[] meleeWeapons = GameObject.FindGameObjectsWithTag ("MeleeWeapon");
			if (meleeWeapons.Length > 0) {
				for (int i = 0; i < meleeWeapons.Length; i++) {
					if (meleeWeapons [i].GetComponent<MeleeWeaponController> ().weaponHolder == null) {
						pickupItem = meleeWeapons [i];
						agentComp.SetDestination (pickupItem.transform.position);
						agentComp.speed = runSpeed;
                        state = GameData.CharacterState.pickUp;
						animationState = GameData.CharacterAnimation.run;
						return;
					}
				}
			}
		}
	}

	void RotateToTarget () {
		if (target != null) {
			// Flattened to yaw only. An all-zero result, as when both positions coincide, leaves
			// the current rotation unchanged.
			Quaternion destination = Quaternion.LookRotation (target.transform.position - transform.position);
			destination.eulerAngles = new Vector3 (0, destination.eulerAngles.y, 0);
			if (destination.eulerAngles == Vector3.zero)
				destination = transform.rotation;
			transform.rotation = destination;
		}
	}

	void CheckForProjectiles () {
		// A zero-size box cast acts as a ray 2.5 units ahead from one unit up, against the weapon
		// layer. A thrown weapon or a bullet that is not the bot's own triggers the same random
		// reaction used against attacks.
		RaycastHit[] projectileHits = Physics.BoxCastAll (transform.position + Vector3.up, Vector3.zero, transform.forward, transform.rotation, 2.5f, LevelControl.current.layerMaskWeapon);
		if (projectileHits.Length > 0) {
            if (state != GameData.CharacterState.stand && state != GameData.CharacterState.chase && state != GameData.CharacterState.fight) {
				return;
			}

			for (int i = 0; i < projectileHits.Length; i++) {
				if (projectileHits [i].transform.CompareTag ("MeleeWeapon")) {
					if (projectileHits [i].transform.GetComponent<MeleeWeaponController> ().isThrown && projectileHits [i].transform.GetComponent<MeleeWeaponController> ().weaponHolder != gameObject) {
						ChooseRandomAction ();
						return;
					}
				} else if (projectileHits [i].transform.CompareTag ("Bullet")) {
					if (projectileHits [i].transform.GetComponent<BulletController>().shooter != gameObject) {
						ChooseRandomAction ();
						return;
					}
				}
			}
		}
	}

	/// <summary>
	/// The old weapon is dropped with the bot's current velocity. A pooled weapon is activated
	/// first, and the reference kept is whatever Pickup returns.
	/// </summary>
	public void AssignMeleeWeapon (GameObject newMeleeWeapon) {
		if (meleeWeapon != null) {
			meleeWeapon.GetComponent<MeleeWeaponController> ().DropWeapon (agentComp.velocity);
			meleeWeapon = null;
		}

		if (!newMeleeWeapon.activeInHierarchy) {
			newMeleeWeapon.SetActive (true);
		}
		meleeWeapon = newMeleeWeapon.GetComponent<MeleeWeaponController> ().Pickup (gameObject, meleeWeaponHolder);
	}

	public void AssignRangedWeapon (GameObject newRangedWeapon) {
		if (rangedWeapon != null) {
			rangedWeapon.GetComponent<RangedWeaponController> ().DropWeapon (agentComp.velocity);
			rangedWeapon = null;
		}

		if (!newRangedWeapon.activeInHierarchy) {
			newRangedWeapon.SetActive (true);
		}
		rangedWeapon = newRangedWeapon.GetComponent<RangedWeaponController> ().Pickup (gameObject, rangedWeaponHolder);
	}

	/// <summary>
	/// Update does nothing in hit. ResetHitState runs after 0.15 s and stand follows 0.08 s later,
	/// about 0.23 s in all.
	/// </summary>
	public void Pushback (Vector3 newExternalVelocity) {
		agentComp.speed = 0;
		agentComp.velocity = newExternalVelocity;
        state = GameData.CharacterState.hit;

		Invoke ("ResetHitState", 0.15f);
	}

	void UpdateCollider (bool reset) {
		// The standing capsule is 1.8 tall with its centre one unit up. The rolling capsule is 0.1
		// tall with its centre 0.25 up.
		if (reset) {
			colliderComp.center = new Vector3 (0, 1, 0);
			colliderComp.height = 1.8f;
		} else {
			colliderComp.center = new Vector3 (0, 0.25f, 0);
			colliderComp.height = 0.1f;
		}
	}

	void UpdateTrailRenderers (bool activate) {
		for (int i = 0; i < dashEffect.Length; i++) {
			dashEffect [i].enabled = activate;
		}
	}

	public void CreateRagdoll (Vector3 newExternalVelocity) {
		// Pending timers and the polling loop are stopped first, so no scheduled reset can change
		// the state after death.
		CancelInvoke ();
		StopAllCoroutines ();

		if (meleeWeapon != null) {
			// Weapons fly off with the bot's velocity plus the killing impulse.
			meleeWeapon.GetComponent<MeleeWeaponController>().DropWeapon (agentComp.velocity + newExternalVelocity);
			meleeWeapon = null;
		}
		
		if (rangedWeapon != null) {
			rangedWeapon.GetComponent<RangedWeaponController>().DropWeapon(agentComp.velocity + newExternalVelocity);
			rangedWeapon = null;
		}

		GameObject ragdoll = ObjectPooler.current.GetRagdoll ();
		ragdoll.transform.position = transform.position;
		ragdoll.transform.rotation = transform.rotation;
		ragdoll.SetActive (true);
		ragdoll.GetComponent<RagdollController> ().ActivateRagdoll (mesh.material.color, bodyParts, newExternalVelocity);

		LevelControl.current.RemoveFromCharacterList (gameObject);

		UpdateCollider (true);
		UpdateTrailRenderers (false);

        state = GameData.CharacterState.dead;
		animationState = GameData.CharacterAnimation.dead;
		active = false;

		UpdateDeathCount ();

        if (GameData.gameMode == GameData.GameMode.versus) {
            if (GameData.versusModeMatchType == GameData.MatchType.score) {
                // Respawn calls the LevelControl method named RespawnBot plus the bot number after
                // 1 s. Score matches always respawn; stock matches respawn only while stock
                // remains, checked after UpdateStock records this death.
                LevelControl.current.Invoke("RespawnBot" + botNumber.ToString(), 1);
            } else if (GameData.versusModeMatchType == GameData.MatchType.stock) {
                ScoreController.current.UpdateStock(botNumber, teamNumber);

                // In team mode the team's remaining stock decides; otherwise the bot's own does.
                if (GameData.teamMode) {
                    if (ScoreController.current.teamScores[teamNumber] > 0) {
                                    LevelControl.current.Invoke("RespawnBot" + botNumber.ToString(), 1);
                    }
                } else {
                    if (ScoreController.current.characterScores[botNumber] > 0) {
                                    LevelControl.current.Invoke("RespawnBot" + botNumber.ToString(), 1);
                    }
                }
            }
        }

		// This triggers OnDisable, which clears the weapon references before the next ResetBot.
		gameObject.SetActive (false);
	}

	void OnDisable () {
		// Clears anything still scheduled so that it cannot run on a later respawn, and forgets
		// weapons so ResetBot starts unarmed.
		CancelInvoke ();
		StopAllCoroutines ();

		meleeWeapon = null;
		rangedWeapon = null;
	}

	void OnDestroy () {
		CancelInvoke ();
		StopAllCoroutines ();
	}
}
