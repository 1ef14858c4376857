/*
 * Drives a melee weapon through its states: held idle, swinging or guarding, flying after a throw,
 * and lying loose for pickup. It also decides what happens when its trigger touches something.
 * Holders switch states through the Activate and Deactivate methods. OnTriggerEnter reads this
 * weapon's flags and those of any weapon it meets to resolve clashes, kills, pickups and where a
 * thrown weapon stops. Kills and clashes call the shared scene objects for particles, death
 * screens and camera shake, and credit kills and versus scores to the holder. A thrown or landed
 * weapon deactivates its own object after ten seconds unless it is picked up first.
 */
using UnityEngine;
using static GameData;

public class MeleeWeaponController : MonoBehaviour
{
    public MeleeWeaponType weaponType;
    /// <summary>
    /// Trigger used for swings, throws and loose pickups; WeaponInitSetup leaves it disabled and
    /// each state change turns it on or off.
    /// </summary>
    public Collider triggerCollider;
    /// <summary>
    /// Solid collider, switched on by Pickup and off by throws, landings and drops.
    /// </summary>
    public Collider normalCollider;
    public AudioClip weaponHitSound;
    public AudioClip weaponKillSound;
    public TrailRenderer trComp;

    /// <summary>
    /// Character credited with this weapon. It is kept during a throw so a kill still counts for
    /// the thrower, and it is cleared when a throw ends or the weapon is dropped.
    /// </summary>
    [HideInInspector]
    public GameObject weaponHolder;
    /// <summary>
    /// Together with the enabled trigger this lets the weapon kill or clash; a scored hit or a
    /// clash clears it, ending the swing.
    /// </summary>
    [HideInInspector]
    public bool isAttacking;
    /// <summary>
    /// Guarding only sets this flag; the block is resolved in whichever weapon's trigger handler
    /// reads the attacking or thrown weapon against it.
    /// </summary>
    [HideInInspector]
    public bool isDefending;
    /// <summary>
    /// Set for the whole flight; the thrower kept in weaponHolder is ignored by the first check in
    /// OnTriggerEnter, so the weapon cannot hit its thrower.
    /// </summary>
    [HideInInspector]
    public bool isThrown;
    /// <summary>
    /// True after a throw ends or a drop; lets a character that holds no melee weapon claim this
    /// one on contact.
    /// </summary>
    [HideInInspector]
    public bool canBePickedUp;

    private Animator animComp;
    private Rigidbody rbComp;
    private AudioSource audioComp;
    /// <summary>
    /// Full camera shake used on kills; weapon clashes pass half of each value.
    /// </summary>
    private float screenShakeTime;
    private float screenShakeStrength;
    /// <summary>
    /// Hashed id of the animator's spin bool, which is on only while the weapon flies.
    /// </summary>
    private int spinHash;
    /// <summary>
    /// Guards WeaponInitSetup so its body runs once, whichever of Start or Pickup calls it first.
    /// </summary>
    private bool weaponInit = true;

    // Start is called before the first frame update
    void Start()
    {
        // Pickup also calls this, and the weaponInit flag turns the second call into a no-op.
        WeaponInitSetup();
    }

    /// <summary>
    /// Resolves one contact through an ordered chain: ignore own side, pickup, weapon against
    /// weapon, weapon against character, then stopping a thrown weapon in scenery. Every branch
    /// that acts returns, so a contact produces at most one outcome.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        // Skips the holder and any weapon with the same holder. Two loose weapons both have a null
        // holder, which compares equal, so they ignore each other as well.
        if(other.gameObject == weaponHolder || (other.CompareTag("MeleeWeapon") && other.GetComponent<MeleeWeaponController>().weaponHolder == weaponHolder) || (other.CompareTag("RangedWeapon") && other.GetComponent<RangedWeaponController>().weaponHolder == weaponHolder))
        {
            return;
        }

        // A loose weapon goes to a Player or Bot that touches it while holding no melee weapon.
        // For an armed character the code falls through, and since a loose weapon neither attacks
        // nor flies, nothing else happens.
        if(canBePickedUp)
        {
            if(other.CompareTag("Player"))
            {
                if(other.GetComponent<PlayerController>().meleeWeapon == null)
                {
                    other.GetComponent<PlayerController>().AssignMeleeWeapon(gameObject);
                    return;
                }
            }
            else if(other.CompareTag("Bot"))
            {
                if(other.GetComponent<BotController>().meleeWeapon == null)
                {
                    other.GetComponent<BotController>().AssignMeleeWeapon(gameObject);
                    return;
                }
            }
        }

        if(other.CompareTag("MeleeWeapon"))
        {
            MeleeWeaponController otherWeapon = other.GetComponent<MeleeWeaponController>();
            // A clash needs a holder on both sides; thrown weapons still have theirs, but a loose
            // weapon ends the check.
            if(weaponHolder == null || otherWeapon.weaponHolder == null)
            {
                return;
            }
            
            // Two thrown weapons meeting in the air both fall to the ground. Sound and sparks play
            // at the point on the other collider nearest this weapon.
            if(isThrown && otherWeapon.isThrown)
            {
                audioComp.clip = weaponHitSound;
                audioComp.Play();
                LevelControl.current.CreateSparkParticles(other.ClosestPointOnBounds(transform.position));
                
                DeactivateWeaponThrow(null);
                otherWeapon.DeactivateWeaponThrow(null);
                return;
            }
            else if(isThrown)
            {
                // A thrown weapon is knocked down only by a swinging or guarding weapon. Against
                // an idle held weapon it keeps flying, because the tag check at the end returns
                // for any weapon tag.
                if(otherWeapon.isAttacking || otherWeapon.isDefending)
                {
                    audioComp.clip = weaponHitSound;
                    audioComp.Play();
                    LevelControl.current.CreateSparkParticles(other.ClosestPointOnBounds(transform.position));

                    DeactivateWeaponThrow(null);
                    return;
                }
            }
            else if(otherWeapon.isThrown)
            {
                // Mirror case: this weapon, while swinging or guarding, knocks the incoming thrown
                // weapon down and stays in its current mode.
                if(isAttacking || isDefending)
                {
                    audioComp.clip = weaponHitSound;
                    audioComp.Play();
                    LevelControl.current.CreateSparkParticles(other.ClosestPointOnBounds(transform.position));

                    otherWeapon.DeactivateWeaponThrow(null);
                    return;
                }
            }
            
            // Clashes between held weapons: two swings cancel each other and push both holders
            // apart at 30, while a swing into a guard ends both modes and pushes only the
            // attacker, at 25.
            if(isAttacking)
            {
                if(otherWeapon.isAttacking)
                {    
                    DeactivateAttackMode();
                    otherWeapon.DeactivateAttackMode();

                    // Direction runs from the other holder to this one. With this holder at
                    // (0,0,0) and the other at (2,0,0), (-2,0,0) normalizes to (-1,0,0), giving
                    // (-30,0,0) here and (30,0,0) for the other. If both stand at the same spot,
                    // the vector normalizes to zero and nobody is pushed.
                    Vector3 weaponHolderPushback = weaponHolder.transform.position - otherWeapon.weaponHolder.transform.position;
                    weaponHolderPushback = weaponHolderPushback.normalized * 30f;
                    if(weaponHolder.CompareTag("Player"))
                    {
                        weaponHolder.GetComponent<PlayerController>().Pushback(weaponHolderPushback);
                    }
                    else
                    {
                        weaponHolder.GetComponent<BotController>().Pushback(weaponHolderPushback);
                    }
                    
                    Vector3 otherWeaponHolderPushback = otherWeapon.weaponHolder.transform.position - weaponHolder.transform.position;
                    otherWeaponHolderPushback = otherWeaponHolderPushback.normalized * 30f;
                    if(otherWeapon.weaponHolder.CompareTag("Player"))
                    {
                        otherWeapon.weaponHolder.GetComponent<PlayerController>().Pushback(otherWeaponHolderPushback);
                    }
                    else
                    {
                        otherWeapon.weaponHolder.GetComponent<BotController>().Pushback(otherWeaponHolderPushback);
                    }
                    
                    audioComp.clip = weaponHitSound;
                    audioComp.Play();
                    LevelControl.current.CreateSparkParticles(other.ClosestPointOnBounds(transform.position));
                    LevelControl.current.HitEffect();

                    // Clashes shake at half the kill values, which is duration 0.0225 and strength
                    // 0.2125 with the values set in WeaponInitSetup.
                    CameraController.current.ActivateScreenShake((screenShakeTime / 2f), (screenShakeStrength / 2f));

                    // Rumble is sent only when this weapon's holder is tagged Player.
                    if(weaponHolder.CompareTag("Player"))
                    {
                        weaponHolder.GetComponent<PlayerController>().VibratePlayerController(0.4f, 0.1f);
                    }

                    return;
                }
                else if(otherWeapon.isDefending)
                {
                    // Only the attacker is pushed, away from the defender; the guard is spent as
                    // well.
                    DeactivateAttackMode();
                    otherWeapon.DeactivateDefendMode();

                    Vector3 weaponHolderPushback = weaponHolder.transform.position - otherWeapon.weaponHolder.transform.position;
                    weaponHolderPushback = weaponHolderPushback.normalized * 25f;
                    if(weaponHolder.CompareTag("Player"))
                    {
                        weaponHolder.GetComponent<PlayerController>().Pushback(weaponHolderPushback);
                    }
                    else
                    {
                        weaponHolder.GetComponent<BotController>().Pushback(weaponHolderPushback);
                    }
                    
                    audioComp.clip = weaponHitSound;
                    audioComp.Play();
                    LevelControl.current.CreateSparkParticles(other.ClosestPointOnBounds(transform.position));
                    LevelControl.current.HitEffect();

                    CameraController.current.ActivateScreenShake((screenShakeTime / 2f), (screenShakeStrength / 2f));

                    if(weaponHolder.CompareTag("Player"))
                    {
                        weaponHolder.GetComponent<PlayerController>().VibratePlayerController(0.4f, 0.1f);
                    }
                    return;
                }
            }
            else if(isDefending)
            {
                if(otherWeapon.isAttacking)
                {
                    // The same swing-into-guard outcome seen from the guarding weapon: the
                    // attacker is pushed away from this holder. The rumble goes to this holder,
                    // the defender, when it is a Player.
                    DeactivateDefendMode();
                    otherWeapon.DeactivateAttackMode();

                    Vector3 otherWeaponHolderPushback = otherWeapon.weaponHolder.transform.position - weaponHolder.transform.position;
                    otherWeaponHolderPushback = otherWeaponHolderPushback.normalized * 25f;
                    if(otherWeapon.weaponHolder.CompareTag("Player"))
                    {
                        otherWeapon.weaponHolder.GetComponent<PlayerController>().Pushback(otherWeaponHolderPushback);
                    }
                    else
                    {
                        otherWeapon.weaponHolder.GetComponent<BotController>().Pushback(otherWeaponHolderPushback);
                    }
                    
                    audioComp.clip = weaponHitSound;
                    audioComp.Play();
                    LevelControl.current.CreateSparkParticles(other.ClosestPointOnBounds(transform.position));
                    LevelControl.current.HitEffect();

                    CameraController.current.ActivateScreenShake((screenShakeTime / 2f), (screenShakeStrength / 2f));

                    if(weaponHolder.CompareTag("Player"))
                    {
                        weaponHolder.GetComponent<PlayerController>().VibratePlayerController(0.4f, 0.1f);
                    }

                    return;
                }
            }
        }
        else if(other.CompareTag("Player"))
        {
            // A character is struck only by a swinging or flying weapon. A dead or invulnerable
            // target ends the check before the swing or throw is used up, so a flying weapon
            // passes through it.
            if(isAttacking || isThrown)
            {
                if(weaponHolder != other.gameObject)
                {                
                    if(other.GetComponent<PlayerController>().state == CharacterState.dead || other.GetComponent<PlayerController>().invulnerable)
                    {
                        return;
                    }

                    // The holder's team number keeps its starting value when the holder has
                    // neither tag.
                    int weaponHolderTeamNumber = -4, playerTeamNumber = other.GetComponent<PlayerController>().teamNumber;
                    if(weaponHolder.CompareTag("Player"))
                    {
                        weaponHolderTeamNumber = weaponHolder.GetComponent<PlayerController>().teamNumber;
                    }
                    else if(weaponHolder.CompareTag("Bot"))
                    {
                        weaponHolderTeamNumber = weaponHolder.GetComponent<BotController>().teamNumber;
                    }
                    
                    // The blow lands when team mode is off, friendly fire is on, or the teams
                    // differ. The target becomes a ragdoll pushed at 5 directly away from the
                    // weapon.
                    if(!teamMode || (teamMode && friendlyFire) || (teamMode && weaponHolderTeamNumber != playerTeamNumber))
                    {
                        Vector3 otherPushback = other.transform.position - transform.position;
                        otherPushback = otherPushback.normalized * 5f;
                        other.GetComponent<PlayerController>().CreateRagdoll(otherPushback);

                        audioComp.clip = weaponKillSound;
                        audioComp.Play();
                        LevelControl.current.CreateBloodParticles(other.transform.position + Vector3.up, weaponHolder.transform.rotation);
                        if (weaponHolder.CompareTag("Player"))
                        {
                            weaponHolder.GetComponent<PlayerController>().VibratePlayerController(0.5f, 0.05f);
                        }

                        // Credit needs an enemy. With team mode and friendly fire on, a struck
                        // teammate still goes down, but the holder gets no kill count, score,
                        // death screen or full shake.
                        if(!teamMode || (teamMode && weaponHolderTeamNumber != playerTeamNumber))
                        {
                            LevelControl.current.CreateBloodParticles(other.transform.position + Vector3.up, weaponHolder.transform.rotation);
                            LevelControl.current.ActivateDeathEffectScreen(other.transform.position, weaponHolder, other.gameObject);
                            
                            CameraController.current.ActivateScreenShake(screenShakeTime, screenShakeStrength);
                            
                            if (weaponHolder.CompareTag("Player"))
                            {
                                weaponHolder.GetComponent<PlayerController>().UpdateKillCount(1);
                            }
                            else if (weaponHolder.CompareTag("Bot"))
                            {
                                weaponHolder.GetComponent<BotController>().UpdateKillCount(1);
                            }

                            // Versus mode adds a point of score on top of the kill count.
                            if(gameMode == GameMode.versus)
                            {
                                if (weaponHolder.CompareTag("Player"))
                                {
                                    weaponHolder.GetComponent<PlayerController>().UpdateScore(1);
                                }
                                else if (weaponHolder.CompareTag("Bot"))
                                {
                                    weaponHolder.GetComponent<BotController>().UpdateScore(1);
                                }
                            }
                        }

                        // Ending attack mode disables the trigger, so the swing stops after the
                        // first character it brings down.
                        if(isAttacking)
                        {
                            DeactivateAttackMode();
                        }
                    }

                    // This sits outside the team check. A thrown weapon therefore drops to the
                    // ground even when teams blocked the hit, while a swing blocked by teams stays
                    // active.
                    if(isThrown)
                    {
                        DeactivateWeaponThrow(null);
                    }

                    return;
                }
            }
        }
        else if(other.CompareTag("Bot"))
        {
            // Same rules as the Player branch, read and applied through the BotController.
            if(isAttacking || isThrown)
            {
                if(weaponHolder != other.gameObject)
                {
                    if(other.GetComponent<BotController>().state == CharacterState.dead || other.GetComponent<BotController>().invulnerable)
                    {
                        return;
                    }
                    
                    int weaponHolderTeamNumber = -4, botTeamNumber = other.GetComponent<BotController>().teamNumber;
                    if(weaponHolder.CompareTag("Player"))
                    {
                        weaponHolderTeamNumber = weaponHolder.GetComponent<PlayerController>().teamNumber;
                    }
                    else if(weaponHolder.CompareTag("Bot"))
                    {
                        weaponHolderTeamNumber = weaponHolder.GetComponent<BotController>().teamNumber;
                    }
                    
                    if(!teamMode || (teamMode && friendlyFire) || (teamMode && weaponHolderTeamNumber != botTeamNumber))
                    {
                        Vector3 otherPushback = other.transform.position - transform.position;
                        otherPushback = otherPushback.normalized * 5f;
                        other.GetComponent<BotController>().CreateRagdoll(otherPushback);

                        audioComp.clip = weaponKillSound;
                        audioComp.Play();
                        LevelControl.current.CreateBloodParticles(other.transform.position + Vector3.up, weaponHolder.transform.rotation);
                        if (weaponHolder.CompareTag("Player"))
                        {
                            weaponHolder.GetComponent<PlayerController>().VibratePlayerController(0.5f, 0.05f);
                        }

                        if(!teamMode || (teamMode && weaponHolderTeamNumber != botTeamNumber))
                        {
                            LevelControl.current.ActivateDeathEffectScreen(other.transform.position, weaponHolder, other.gameObject);
                            
                            CameraController.current.ActivateScreenShake(screenShakeTime, screenShakeStrength);

                            if (weaponHolder.CompareTag("Player"))
                            {
                                weaponHolder.GetComponent<PlayerController>().UpdateKillCount(1);
                            }
                            else if (weaponHolder.CompareTag("Bot"))
                            {
                                weaponHolder.GetComponent<BotController>().UpdateKillCount(1);
                            }

                            if(gameMode == GameMode.versus)
                            {
                                if (weaponHolder.CompareTag("Player"))
                                {
                                    weaponHolder.GetComponent<PlayerController>().UpdateScore(1);
                                }
                                else if (weaponHolder.CompareTag("Bot"))
                                {
                                    weaponHolder.GetComponent<BotController>().UpdateScore(1);
                                }
                            }
                        }

                        if(isAttacking)
                        {
                            DeactivateAttackMode();
                        }
                    }

                    if(isThrown)
                    {
                        DeactivateWeaponThrow(null);
                    }
                    return;
                }
            }
        }
        
        // Only a flying weapon has work left here. Characters, weapons and bullets let it fly on;
        // anything else stops it and parents it to the object it struck, so it then moves with
        // that object.
        if(isThrown)
        {
            if(other.CompareTag("Player") || other.CompareTag("Bot") || other.CompareTag("RangedWeapon") || other.CompareTag("MeleeWeapon") || other.CompareTag("Bullet"))
            {
                return;
            }
            else
            {
                DeactivateWeaponThrow(other.transform);
            }
        }
    }

    /// <summary>
    /// The trigger is off while the weapon is held idle, so enabling it here means this weapon's
    /// own trigger reports contacts only during a swing.
    /// </summary>
    public void ActivateAttackMode()
    {
        isAttacking = true;
        trComp.enabled = true;
        triggerCollider.enabled = true;
    }

    /// <summary>
    /// OnTriggerEnter also calls this after each kill or clash, which ends the swing early.
    /// </summary>
    public void DeactivateAttackMode()
    {
        isAttacking = false;
        trComp.enabled = false;
        triggerCollider.enabled = false;
    }

    /// <summary>
    /// No collider changes: the block takes effect only when an attacking or thrown weapon's
    /// contact reads this flag.
    /// </summary>
    public void ActivateDefendMode()
    {
        isDefending = true;
    }

    public void DeactivateDefendMode()
    {
        isDefending = false;
    }

    /// <summary>
    /// The weapon is unparented and placed, then turned 90 degrees about its local Z from the given
    /// rotation and set spinning. Its body becomes non-kinematic with gravity off, so it moves at
    /// throwVelocity without arcing down. The holder is kept for kill credit, and the object
    /// deactivates itself after 10 seconds if nothing stops it.
    /// </summary>
    public void ActivateWeaponThrow(Vector3 newPosition, Quaternion newRotation, Vector3 throwVelocity)
    {
        isThrown = true;
        triggerCollider.enabled = true;
        normalCollider.enabled = false;
        transform.SetParent(null);
        transform.position = newPosition;
        transform.rotation = newRotation * Quaternion.Euler(new Vector3(0f, 0f, 90f));

        animComp.SetBool(spinHash, true);
        rbComp.isKinematic = false;
        rbComp.useGravity = false;
        rbComp.velocity = throwVelocity;
        Invoke("DisableWeapon", 10f);
    }

    /// <summary>
    /// Ends a throw, whether the weapon struck scenery or was knocked down. The pending disable is
    /// replaced by a fresh 10 second one, so a landed weapon waits that long for pickup. The
    /// trigger stays on so contact can hand it to a character, and the kinematic body holds it in
    /// place.
    /// </summary>
    public void DeactivateWeaponThrow(Transform newParent)
    {
        CancelInvoke("DisableWeapon");

        isThrown = false;
        canBePickedUp = true;
        weaponHolder = null;
        triggerCollider.enabled = true;
        normalCollider.enabled = false;
        
        animComp.SetBool(spinHash, false);
        
        // With no parent the weapon drops to y = 0 and lies level, so a weapon at (4, 1.5, -2)
        // ends at (4, 0, -2) with zero rotation. With a parent it keeps its world pose and follows
        // that object.
        if(newParent == null)
        {
            transform.position = new Vector3(transform.position.x, 0f, transform.position.z);
            transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
        }
        else
        {
            transform.SetParent(newParent);
        }

        rbComp.isKinematic = true;
        rbComp.useGravity = false;

        Invoke("DisableWeapon", 10f);
    }

    /// <summary>
    /// Attaches the weapon at the mount's exact pose and returns its own GameObject. Setup runs
    /// first so the cached components used below exist even if Start has not run. The pending
    /// self-disable is cancelled so a held weapon is not deactivated, all flags reset, and the
    /// solid collider replaces the trigger.
    /// </summary>
    public GameObject Pickup(GameObject newWeaponHolder, Transform newParent)
    {
        WeaponInitSetup();
        CancelInvoke("DisableWeapon");

        weaponHolder = newWeaponHolder;
        transform.SetParent(newParent);
        transform.position = newParent.position;
        transform.rotation = newParent.rotation;
        
        isAttacking = false;
        isDefending = false;
        isThrown = false;
        canBePickedUp = false;
        trComp.enabled = false;
        triggerCollider.enabled = false;
        normalCollider.enabled = true;
        
        animComp.SetBool(spinHash, false);

        rbComp.isKinematic = true;
        rbComp.useGravity = false;

        return gameObject;
    }
    
    /// <summary>
    /// Sets the weapon loose with gravity and the given velocity, then calls DisableWeapon in the
    /// same call, which deactivates the object at once.
    /// </summary>
    public void DropWeapon(Vector3 externalVelocity)
    {
        weaponHolder = null;
        transform.SetParent(null);
        
        isAttacking = false;
        isDefending = false;
        isThrown = false;
        canBePickedUp = true;
        trComp.enabled = false;
        triggerCollider.enabled = true;
        normalCollider.enabled = false;
        
        animComp.SetBool(spinHash, false);
        rbComp.isKinematic = false;
        rbComp.useGravity = true;
        rbComp.velocity = externalVelocity;
        DisableWeapon();
    }

    /// <summary>
    /// One-time setup. It caches the Animator, Rigidbody and AudioSource and sets the kill shake to
    /// duration 0.045 and strength 0.425. The trigger collider is forced to be a trigger but left
    /// disabled, so a fresh weapon neither attacks nor is picked up until a state method changes
    /// it.
    /// </summary>
    private void WeaponInitSetup()
    {
        if(weaponInit)
        {
            weaponInit = false;
            isAttacking = false;
            isDefending = false;
            isThrown = false;
            canBePickedUp = false;
            screenShakeTime = 0.045f;
            screenShakeStrength = 0.425f;
            spinHash = Animator.StringToHash("spin");
            animComp = GetComponent<Animator>();
            rbComp = GetComponent<Rigidbody>();
            audioComp = GetComponent<AudioSource>();
            trComp.enabled = false;

            rbComp = GetComponent<Rigidbody>();
            audioComp = GetComponent<AudioSource>();

            triggerCollider.isTrigger = true;
            triggerCollider.enabled = false;
        }
    }

    /// <summary>
    /// CancelInvoke with no name cancels every pending Invoke on this component before the object
    /// is deactivated.
    /// </summary>
    private void DisableWeapon()
    {
        CancelInvoke();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Stops any pending DisableWeapon from firing on a destroyed component.
    /// </summary>
    private void OnDestroy()
    {
        CancelInvoke();
    }
}
