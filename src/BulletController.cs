using UnityEngine;
using System.Collections;	//required to use IEnumerator

//Put this script on the Bullet object (prefab or in scene)
public class BulletController : MonoBehaviour {
	//Public 
	public GameData.BulletType bulletType;
	/// <summary>
	/// This is played for wall, weapon and explosion impacts. Hits on a body use bulletKillSound
	/// instead.
	/// </summary>
	public AudioClip bulletHitSound;
	public AudioClip bulletKillSound;
	/// <summary>
	/// The shooter is reassigned on deflection, so kills go to whoever deflected the bullet last.
	/// </summary>
	[HideInInspector]
	public GameObject shooter; //used to detect who is shooting

	/// <summary>
	/// This is set only by ActivateBullet and cleared only by DisableBullet. Collision handling is
	/// skipped while it is false.
	/// </summary>
	[HideInInspector]
	public bool active;

	//Private
	private bool bulletInit = true;	//used only for initial bullet setup

	private Rigidbody rbComp; //rigidbody component
	private GameObject smokeTrail; //Smoke trail particle to instantiate (for Bazooka missle)

	/// <summary>
	/// These stay at 0 until BulletInitSetup fills them in from bulletType. A type not listed there
	/// keeps 0 speed and a 0 lifetime.
	/// </summary>
	private float screenShakeTime = 0.0f;
	private float screenShakeStrength = 0.0f;
	private float bulletVelocity = 0.0f;
	private float bulletForce = 0.0f;
	private float bulletDestroyTime = 0.0f;

	//When the bullet starts collider or actives this is called
	void OnEnable() {
		//Setup initial bullet specifications (first time only)
		BulletInitSetup();

		//Disable bullet after the destroy time
		Invoke("DisableBullet", bulletDestroyTime);
	}

	//When the bullet game object collides with something this is called
	void OnTriggerEnter(Collider other)
	{
		//ignore old bullets that have been pooled
		if (active) {
			//If the bullet collides with the player holding the weapon, or if the player has a weapon (melee or ranged),
			if (other.gameObject == shooter || (other.CompareTag("MeleeWeapon") && other.GetComponent<MeleeWeaponController>().weaponHolder == shooter || other.CompareTag("RangedWeapon") && other.GetComponent<RangedWeaponController>().weaponHolder == shooter)) {
				//Ignore collision
				return;
			} else {
				//If the bullet type is a grenade or a rocket
				if (bulletType == GameData.BulletType.grenadeLauncherGrenade || bulletType == GameData.BulletType.bazookaRocket) {
					//Created explosion sphere that kills anything the in the sphere
					Collider[] hitColliders;
					if (bulletType == GameData.BulletType.grenadeLauncherGrenade) {
						// The grenade blast radius is 2.25, smaller than the rocket's 3.25. Only
						// colliders on the aim layer mask are gathered.
						hitColliders = Physics.OverlapSphere(transform.position, 2.25f, LevelControl.current.layerMaskAim);
					} else { //rocket
						hitColliders = Physics.OverlapSphere(transform.position, 3.25f, LevelControl.current.layerMaskAim);
					}
					
					// With nothing in range, the hit sound, explosion particles and disable below
					// still run.
					if (hitColliders.Length > 0) {
						int killCount = 0;
						bool playedCameraShake = false;

						//Get shooter's team number
						int shooterTeam = -4;
						if (shooter.CompareTag("Player")) {
							shooterTeam = shooter.GetComponent<PlayerController>().teamNumber;
						} else if (shooter.CompareTag("Bot")) {
							shooterTeam = shooter.GetComponent<BotController>().teamNumber;
						}

						// This is reassigned for each Player or Bot collider before it is
						// compared, so the value from an earlier collider is never used.
						int colliderTeam = -4;

						for (int i = 0; i < hitColliders.Length; i++) {
							//If collider is the player,
							if (hitColliders[i].CompareTag("Player")) {
								//Get collider's team number
								colliderTeam = hitColliders[i].GetComponent<PlayerController>().teamNumber;
								
								//If NOT in team mode, team mode and friendly fire is activated, team mode and collider's team number is NOT the same as the shooter, or if the actual shooter,
								if (!GameData.teamMode || GameData.teamMode && GameData.friendlyFire || GameData.teamMode && shooterTeam != colliderTeam || shooter == hitColliders[i].gameObject) {
									//If the player is NOT invulnerable,
									if (!hitColliders[i].GetComponent<PlayerController>().invulnerable) {
										//Create ragdoll
										hitColliders[i].GetComponent<PlayerController>().CreateRagdoll((hitColliders[i].transform.position + Vector3.up - transform.position).normalized * bulletForce);

										//Show blood particles
										LevelControl.current.CreateBloodParticles(hitColliders[i].transform.position + Vector3.up, Quaternion.LookRotation(hitColliders[i].transform.position + Vector3.up - transform.position));

										//If NOT in team mode, team mode, collider's team number is NOT the same as the shooter, or if the actual shooter,
										if (!GameData.teamMode || GameData.teamMode && shooterTeam != colliderTeam || shooter == hitColliders[i].gameObject) {
											//If shooter is collider; kills are not counted if this happens
											if (shooter == hitColliders[i].gameObject) {
												// Hitting yourself with your own blast still
												// ragdolls you and triggers the screen effects, but
												// it adds no kill.
												playedCameraShake = true;
											} else {
												// Teammates knocked down through friendly fire fall
												// into the outer check but not this one, so they are
												// never credited as kills.
												killCount++;
												playedCameraShake = true;
											}
										}
									}
								}
							//Else if the collider is the bot,
							} else if (hitColliders[i].CompareTag("Bot")) {
								//Get collider's team number
								colliderTeam = hitColliders[i].GetComponent<BotController>().teamNumber;
								
								//If NOT in team mode, team mode and friendly fire is activated, team mode and collider's team number is NOT the same as the shooter, or if the actual shooter,
								if (!GameData.teamMode || GameData.teamMode && GameData.friendlyFire || GameData.teamMode && shooterTeam != colliderTeam || shooter == hitColliders[i].gameObject) {
									//If the bot is NOT invulnerable,
									if (!hitColliders[i].GetComponent<BotController>().invulnerable) {
										//Create ragdoll
										hitColliders[i].GetComponent<BotController>().CreateRagdoll((hitColliders[i].transform.position + Vector3.up - transform.position).normalized * bulletForce);
										
										//Show blood particles
										LevelControl.current.CreateBloodParticles(hitColliders[i].transform.position + Vector3.up, Quaternion.LookRotation(hitColliders[i].transform.position + Vector3.up - transform.position));
										
										//If NOT in team mode, team mode, collider's team number is NOT the same as the shooter, or if the actual shooter,
										if (!GameData.teamMode || GameData.teamMode && shooterTeam != colliderTeam || shooter == hitColliders[i].gameObject) {
											//If shooter is collider; kills are not counted if this happens
											if (shooter == hitColliders[i].gameObject) {
												playedCameraShake = true;
											} else {
												killCount++;
												playedCameraShake = true;
											}
										}
									}
								}
							}
						}

						//Update shooter's kill count (if collided with player or bot)
						if (shooter.CompareTag("Player")) {
							// This is called even when killCount is 0, for example when only the
							// shooter or teammates were caught.
							shooter.GetComponent<PlayerController>().UpdateKillCount(killCount);
						} else if (shooter.CompareTag("Bot")) {
							shooter.GetComponent<BotController>().UpdateKillCount(killCount);
						}

						//Update shooter's final score (if collided with player or bot)
						//Only happens on versus game mode when gaining a kill
						if (GameData.gameMode == GameData.GameMode.versus) {
							if (shooter.CompareTag("Player")) {
								shooter.GetComponent<PlayerController>().UpdateScore(killCount);
							} else if (shooter.CompareTag("Bot")) {
								shooter.GetComponent<BotController>().UpdateScore(killCount);
							}
						}

						// The bullet itself is passed as both the killer and the victim object,
						// because an explosion may have no single victim.
						if (playedCameraShake) {
							//Show death effect on screen
							LevelControl.current.ActivateDeathEffectScreen(transform.position, gameObject, gameObject);
							
							//Camera shake
							CameraController.current.ActivateScreenShake(screenShakeTime, screenShakeStrength);
						}
					}

					//Add sound effect of hitting
					GameObject soundEffectGo = ObjectPooler.current.GetSoundEffectControl();
					// The sound object comes from the pool and must be activated before it is set
					// up to play.
					soundEffectGo.SetActive(true);
					soundEffectGo.GetComponent<SoundEffectController>().SoundEffectInitSetup(bulletHitSound);
					
					//Create explosions particles in pool
					LevelControl.current.CreateExplosionParticles(transform.position);

					//Deactivate bullet
					DisableBullet();
				} else { //Else if the bullet type is a pistol or shotgun (and not a grenade/rocket),
					//If bullet collides with melee weapon,
					if (other.CompareTag("MeleeWeapon")) {
						MeleeWeaponController meleeWeaponController = other.GetComponent<MeleeWeaponController>();

						//If the weapon does not have a holder, do nothing. We are hitting something that isn't a bot or a player
						if (meleeWeaponController.weaponHolder == null) {
							// A weapon with no holder is lying loose. The bullet neither stops nor
							// changes and keeps flying through it.
							return;
						}
						
						//Else if melee attacking, deflect toward forward pointing direction
						if (meleeWeaponController.isAttacking) {
							// Attack mode is turned off before the deflection. A second bullet
							// touching the same weapon then no longer takes this branch. If the
							// weapon is held but neither attacking, defending nor thrown, the
							// bullet passes through unchanged.
							meleeWeaponController.DeactivateAttackMode();

							//Add sound effect of hitting
							GameObject soundEffectGo = ObjectPooler.current.GetSoundEffectControl();
							soundEffectGo.SetActive(true);
							soundEffectGo.GetComponent<SoundEffectController>().SoundEffectInitSetup(bulletHitSound);
							
							//Create spark particle where bullet is hitting
							LevelControl.current.CreateSparkParticles(other.ClosestPointOnBounds(transform.position));
							
							//Hit effect on weapon and bullet (change materials of these objects)
							LevelControl.current.HitEffect();

							//If the weapon holder is the player, vibrate gamepad
							if (meleeWeaponController.weaponHolder.CompareTag("Player")) {
								// Only a player's gamepad vibrates. Bots holding the weapon skip
								// this.
								meleeWeaponController.weaponHolder.GetComponent<PlayerController>().VibratePlayerController(0.4f, 0.1f);
							}
							
							// The bullet restarts at the holder's x and z but keeps its own
							// height, 1.5 units ahead along the holder's facing, so it does not
							// retrigger on the holder or the weapon. An attack deflection speeds a
							// pistol bullet up to 18 × 1.2 = 21.6.
							DeflectBullet(meleeWeaponController.weaponHolder, new Vector3(meleeWeaponController.weaponHolder.transform.position.x, transform.position.y,meleeWeaponController.weaponHolder.transform.position.z) + meleeWeaponController.weaponHolder.transform.forward * 1.5f, meleeWeaponController.weaponHolder.transform.rotation, 1.2f);
						//Else if melee defending, deflect toward forward pointing direction
						} else if (meleeWeaponController.isDefending) {
							meleeWeaponController.DeactivateDefendMode();
							
							//Add sound effect of hitting
							GameObject soundEffectGo = ObjectPooler.current.GetSoundEffectControl();
							soundEffectGo.SetActive(true);
							soundEffectGo.GetComponent<SoundEffectController>().SoundEffectInitSetup(bulletHitSound);
							
							//Create spark particle where bullet is hitting
							LevelControl.current.CreateSparkParticles(other.ClosestPointOnBounds(transform.position));
							
							//Hit effect on weapon and bullet (change materials of these objects)
							LevelControl.current.HitEffect();
							
							//If the weapon holder is the player, vibrate gamepad
							if (meleeWeaponController.weaponHolder.CompareTag("Player")) {
								meleeWeaponController.weaponHolder.GetComponent<PlayerController>().VibratePlayerController(0.4f, 0.1f);
							}
							
							// A defend deflection starts 1 unit ahead and uses a 1.1 multiplier,
							// for example 18 × 1.1 = 19.8.
							DeflectBullet(meleeWeaponController.weaponHolder, new Vector3(meleeWeaponController.weaponHolder.transform.position.x, transform.position.y,meleeWeaponController.weaponHolder.transform.position.z) + meleeWeaponController.weaponHolder.transform.forward, meleeWeaponController.weaponHolder.transform.rotation, 1.1f);
						//Else if melee thrown, deflect toward the direction of the thrown weapon
						} else if (meleeWeaponController.isThrown) {
							//Add sound effect of hitting
							GameObject soundEffectGo = ObjectPooler.current.GetSoundEffectControl();
							soundEffectGo.SetActive(true);
							soundEffectGo.GetComponent<SoundEffectController>().SoundEffectInitSetup(bulletHitSound);
							
							//Create spark particle where bullet is hitting
							LevelControl.current.CreateSparkParticles(other.ClosestPointOnBounds(transform.position));
							
							//Hit effect on weapon and bullet (change materials of these objects)
							LevelControl.current.HitEffect();

							// Aim from the bullet toward the thrown weapon.
							Quaternion deflectRotation = Quaternion.LookRotation(other.transform.position - transform.position);
							// Keep only the yaw so the returned bullet flies level instead of
							// tilting up or down.
							deflectRotation.eulerAngles = new Vector3(0.0f, deflectRotation.eulerAngles.y, 0.0f);

							DeflectBullet(meleeWeaponController.weaponHolder, new Vector3(meleeWeaponController.weaponHolder.transform.position.x, transform.position.y,meleeWeaponController.weaponHolder.transform.position.z) + meleeWeaponController.weaponHolder.transform.forward, deflectRotation, 1.1f);

							// The throw is ended only after the bullet has been redirected, so the
							// holder reference used above is still read first.
							meleeWeaponController.DeactivateWeaponThrow(null);
						}
					//Else if bullet collides with another bullet,
					} else if (other.CompareTag("Bullet")) {
						// These are fixed locals, so here the sound never plays and both bullets
						// are always removed.
						bool addBulletSoundEffect = false;	//enable to have sound effect
						bool destroyOtherVersionOfBulletCollided = true;	//enable to destroy as well
						
						//If the shooter tries to destroy their own bullets (they cannot),
						if (shooter == other.GetComponent<BulletController>().shooter) {
							//Ignore collision
							return;
						}
						
						//If this bullet is a grenade/rocket,
						if (bulletType == GameData.BulletType.grenadeLauncherGrenade || bulletType == GameData.BulletType.bazookaRocket) {
							//Ignore collision
							return;
						}
						
						//Add sound effect of hitting
						if (addBulletSoundEffect) {
							GameObject soundEffectGo = ObjectPooler.current.GetSoundEffectControl();
							soundEffectGo.SetActive(true);
							soundEffectGo.GetComponent<SoundEffectController>().SoundEffectInitSetup(bulletHitSound);
						}

						//Create bullet hit particle where bullet is hitting
						LevelControl.current.CreateBulletHitParticles(transform.position, transform.rotation);

						//Deactivate other bullet
						other.GetComponent<BulletController>().DisableBullet();
						
						//Destroy this bullet only when changed to destroy other bullet
						if (destroyOtherVersionOfBulletCollided) {
							// Both bullets vanish together, so an exchange of fire cancels one for
							// one.
							DisableBullet();
						}
					//Else if collides with player,
					} else if (other.CompareTag("Player")) {
						//If the player collides with their own bullet,
						if (shooter == other.gameObject) {
							//Ignore collision
							return;
						}

						//Setup to get shooter's team number
						int shooterTeam = -4;

						//Get collider's team number
						int colliderTeam = other.GetComponent<PlayerController>().teamNumber;
						
						//Get shooter's team number
						if (shooter.CompareTag("Player")) {
							shooterTeam = shooter.GetComponent<PlayerController>().teamNumber;
						} else if (shooter.CompareTag("Bot")) {
							shooterTeam = shooter.GetComponent<BotController>().teamNumber;
						}

						//If NOT in team mode, is in team mode and friendly fire is activated, or is in team mode and the team numbers of the player and shooter do not match,
						if (!GameData.teamMode || GameData.teamMode && GameData.friendlyFire || GameData.teamMode && shooterTeam != colliderTeam) {
							//If the player is NOT invulnerable,
							if (!other.GetComponent<PlayerController>().invulnerable) {
								// The knockback follows the bullet's travel direction, for example
								// 5 units of force for a pistol and 8 for a shotgun.
								other.GetComponent<PlayerController>().CreateRagdoll(transform.forward * bulletForce);
								
								//Add sound effect of hitting a person
								GameObject soundEffectGo = ObjectPooler.current.GetSoundEffectControl();
								soundEffectGo.SetActive(true);
								soundEffectGo.GetComponent<SoundEffectController>().SoundEffectInitSetup(bulletKillSound);

								//Show blood particle where bullet touches
								LevelControl.current.CreateBloodParticles(other.transform.position + Vector3.up, transform.rotation);
								
								//If NOT in team mode, or team mode and team numbers are different (hitting enemy),
								if (!GameData.teamMode || GameData.teamMode && shooterTeam != colliderTeam) {
									//Show death effect image on screen
									LevelControl.current.ActivateDeathEffectScreen(other.transform.position, shooter, other.gameObject);
									
									//Camera shake
									CameraController.current.ActivateScreenShake(screenShakeTime, screenShakeStrength);
									
									//Update the kill count for the player or bot which killed the victim (kill increases by +1)
									if (shooter.CompareTag("Player")) {
										shooter.GetComponent<PlayerController>().UpdateKillCount(1);
									} else if (shooter.CompareTag("Bot")) {
										shooter.GetComponent<BotController>().UpdateKillCount(1);
									}
									
									//Update the score for the player or bot which killed the victim (score increases by +1; only happens on versus game mode when gaining a kill)
									if (GameData.gameMode == GameData.GameMode.versus) {
										if (shooter.CompareTag("Player")) {
											shooter.GetComponent<PlayerController>().UpdateScore(1);
										} else if (shooter.CompareTag("Bot")) {
											shooter.GetComponent<BotController>().UpdateScore(1);
										}
									}
								}
							}
						}

						//Create bullet hit particle where bullet is hitting
						LevelControl.current.CreateBulletHitParticles(transform.position, transform.rotation);
						
						//Deactivate bullet
						DisableBullet();
					//Else if bullet collides with bot,
					} else if (other.CompareTag("Bot")) {
						//If the bot collides with their own bullet,
						if (shooter == other.gameObject) {
							//Ignore collision
							return;
						}
						
						//Setup to get shooter's team number
						int shooterTeam = -4;
						
						//Get collider's team number
						int colliderTeam = other.GetComponent<BotController>().teamNumber;
						
						//Get shooter's team number
						if (shooter.CompareTag("Player")) {
							shooterTeam = shooter.GetComponent<PlayerController>().teamNumber;
						} else if (shooter.CompareTag("Bot")) {
							shooterTeam = shooter.GetComponent<BotController>().teamNumber;
						}
						
						//If NOT in team mode, is in team mode and friendly fire is activated, or is in team mode and the team numbers of the bot and shooter do not match,
						if (!GameData.teamMode || GameData.teamMode && GameData.friendlyFire || GameData.teamMode && shooterTeam != colliderTeam) {
							//If the bot is NOT invulnerable,
							if (!other.GetComponent<BotController>().invulnerable) {
								other.GetComponent<BotController>().CreateRagdoll(transform.forward * bulletForce);
								
								//Add sound effect of hitting a person
								GameObject soundEffectGo = ObjectPooler.current.GetSoundEffectControl();
								soundEffectGo.SetActive(true);
								soundEffectGo.GetComponent<SoundEffectController>().SoundEffectInitSetup(bulletKillSound);
								
								//Show blood particle where bullet touches
								LevelControl.current.CreateBloodParticles(other.transform.position + Vector3.up, transform.rotation);
								
								//If NOT in team mode, or team mode and team numbers are different (hitting enemy),
								if (!GameData.teamMode || GameData.teamMode && shooterTeam != colliderTeam) {
									//Show death effect image on screen
									LevelControl.current.ActivateDeathEffectScreen(other.transform.position, shooter, other.gameObject);
								
									//Camera shake
									CameraController.current.ActivateScreenShake(screenShakeTime, screenShakeStrength);
								
									//Update the kill count for the player or bot which killed the victim (kill increases by +1)
									if (shooter.CompareTag("Player")) {
										shooter.GetComponent<PlayerController>().UpdateKillCount(1);
									} else if (shooter.CompareTag("Bot")) {
										shooter.GetComponent<BotController>().UpdateKillCount(1);
									}
									
									//Update the score for the player or bot which killed the victim (score increases by +1; only happens on versus game mode when gaining a kill)
									if (GameData.gameMode == GameData.GameMode.versus) {
										if (shooter.CompareTag("Player")) {
											shooter.GetComponent<PlayerController>().UpdateScore(1);
										} else if (shooter.CompareTag("Bot")) {
											shooter.GetComponent<BotController>().UpdateScore(1);
										}
									}
								}
							}
						}

						//Create bullet hit particle where bullet is hitting
						LevelControl.current.CreateBulletHitParticles(transform.position, transform.rotation);
						
						//Deactivate bullet
						DisableBullet();
					//Else if bullet collides with untagged objects (some walls, etc.),
					} else if (other.CompareTag("Untagged")) {
						//Add sound effect of hitting
						GameObject soundEffectGo = ObjectPooler.current.GetSoundEffectControl();
						soundEffectGo.SetActive(true);
						soundEffectGo.GetComponent<SoundEffectController>().SoundEffectInitSetup(bulletHitSound);

						//Create bullet hit particle where bullet is hitting
						LevelControl.current.CreateBulletHitParticles(transform.position, transform.rotation);
						
						//Deactivate bullet
						DisableBullet();
					}
				}
			}
		}
	}
	
	//Activates the bullet
	public void ActivateBullet(GameObject newShooter, Vector3 newPosition, Quaternion newRotation) {
		//Make sure the bullet is active; other game managers use this to control bullets being shot
		active = true;

		//Update shooter value
		shooter = newShooter;
		
		//Update new position
		transform.position = newPosition;
		
		//Update new rotation
		transform.rotation = newRotation;

		//Starts moving the bullet
		if (bulletType == GameData.BulletType.grenadeLauncherGrenade) {
			// The grenade is launched upward as well as forward. With a level forward vector the
			// direction has length sqrt(1 + 0.64) ≈ 1.28, so the launch speed is about 14 × 1.28 ≈
			// 17.9, and gravity then bends it into an arc.
			rbComp.velocity = (transform.forward + new Vector3(0.0f, 0.8f, 0.0f)) * bulletVelocity;
		} else {
			rbComp.velocity = transform.forward * bulletVelocity;
		}

		//Apply child gameObject bullet variances for bullets that have children (shotgun's sub bullets)
		switch (bulletType) {
		//Shotgun bullets
		case GameData.BulletType.shotgunBullet:
			//Move each bullet child in a random location
			for (int i = 0; i < transform.childCount; i++) {	//search for all the child bullet gameObjects
				// Each shotgun pellet is scattered around the parent by ±0.3 on the world x and y
				// axes and ±0.1 on z, chosen again on every shot.
				transform.GetChild(i).position = transform.position + new Vector3(Random.Range(-0.3f, 0.3f), Random.Range(-0.3f, 0.3f), Random.Range(-0.1f, 0.1f));
			}
			break;
		//Grenade and bazooka bullets
		case GameData.BulletType.grenadeLauncherGrenade:
		case GameData.BulletType.bazookaRocket:
			//Add bullet smoke trail particle
			smokeTrail = ObjectPooler.current.GetBulletSmokeTrailParticle();
			// Giving the trail this bullet as its parent lets the trail follow it. DisableBullet
			// clears that link again.
			smokeTrail.GetComponent<ParticleSystemControlAlternative>().parent = gameObject;
			smokeTrail.transform.position = transform.position;
			smokeTrail.transform.rotation = transform.rotation;
			smokeTrail.SetActive(true);
			break;
		}
	}

	//Deflects the bullet, switches shooters, activates bullet part 2
	private void DeflectBullet(GameObject newShooter, Vector3 newPosition, Quaternion newRotation, float increaseVelocity) {
		//Update shooter value
		shooter = newShooter;
		
		//Update new rotation
		transform.rotation = newRotation;
		
		//Update new position
		transform.position = newPosition;
		
		//Set the velocity by the forward vector times by bullet velocity
		rbComp.velocity = transform.forward * (bulletVelocity * increaseVelocity);
		
		//Deactivate bullet timeout and activate bullet timeout again
		CancelInvoke("DisableBullet");
		// A deflected bullet gets a full new lifetime from the moment of deflection rather than
		// keeping what was left of the old one. Cancelling first stops two pending DisableBullet
		// calls from stacking up.
		Invoke("DisableBullet", bulletDestroyTime);
	}

	//Sets up the bullet's initial specifications based on the bullet type (only happens once per enabed object in scene)
	private void BulletInitSetup() {
		// OnEnable runs each time a pooled bullet is re-enabled. This guard keeps the component
		// lookup and per-type stats to the first enable only, so later reuses keep the values set
		// here.
		if (bulletInit) {
			bulletInit = false;
			
			rbComp = GetComponent<Rigidbody>();

			// No trail exists before the first activation. Only grenade and rocket shots set one.
			smokeTrail = null;
			
			//Bullet enabled
			rbComp.isKinematic = false;
			
			//Bullet specifications
			switch (bulletType) {
			//Pistol
			case GameData.BulletType.pistolBullet:
				screenShakeTime = 0.05f;
				screenShakeStrength = 0.4f;
				bulletVelocity = 18.0f;
				bulletForce = 5.0f;
				// bulletDestroyTime must be set here before OnEnable schedules DisableBullet,
				// which is why BulletInitSetup runs first there. If it were left at 0, the bullet
				// would disable itself on the next frame.
				bulletDestroyTime = 5.0f;
				// Pistol, shotgun and rocket rounds fly straight. Only the grenade uses gravity.
				rbComp.useGravity = false;
				break;
			//Shotgun
			case GameData.BulletType.shotgunBullet:
				screenShakeTime = 0.05f;
				screenShakeStrength = 0.45f;
				bulletVelocity = 18.0f;
				bulletForce = 8.0f;
				bulletDestroyTime = 5.0f;
				rbComp.useGravity = false;
				break;
			//Grenade
			case GameData.BulletType.grenadeLauncherGrenade:
				screenShakeTime = 0.05f;
				screenShakeStrength = 0.5f;
				bulletVelocity = 14.0f;
				bulletForce = 10.0f;
				bulletDestroyTime = 5.0f;
				// Gravity here works together with the upward component added in ActivateBullet.
				rbComp.useGravity = true;
				break;
			//Bazooka
			case GameData.BulletType.bazookaRocket:
				screenShakeTime = 0.05f;
				screenShakeStrength = 0.55f;
				bulletVelocity = 20.0f;
				bulletForce = 12.0f;
				bulletDestroyTime = 5.0f;
				rbComp.useGravity = false;
				break;
			}
		}
	}

	//Disable the bullet (release smoke trail, put back in pool)
	public void DisableBullet() {
		//Release the smoke trail
		if (smokeTrail != null) {
			// The link is cleared rather than disabling the trail, so the trail object handles its
			// own ending once it is released.
			smokeTrail.GetComponent<ParticleSystemControlAlternative>().parent = null;
		}

		// This is cleared so a bullet taken from the pool for a pistol or shotgun shot never
		// touches an old trail.
		smokeTrail = null;

		// This must be cleared before the object is deactivated. While inactive in the pool the
		// bullet ignores triggers until ActivateBullet sets the flag again.
		active = false;

		//Make inactive
		gameObject.SetActive(false);
	}
	
	//When bullet object is disabled this is called
	void OnDisable(){
		//Cancel any timeouts
		CancelInvoke();
	}
}
