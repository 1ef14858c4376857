/*
 * Runs a held firearm with three rounds. Each Attack spends one round and launches a pooled bullet
 * one unit ahead along the holder's facing, with shake, sound and, for a Player holder, rumble.
 * Pickup mounts the weapon on a holder. A drop refills the ammo and deactivates the object at
 * once, so a later activation starts full and, through OnEnable, with a solid collider. Setup runs
 * once, from OnEnable or Pickup, and chooses the shake per weapon type.
 */
using UnityEngine;
using static GameData;

public class RangedWeaponController : MonoBehaviour
{
    public RangedWeaponType weaponType;

    [HideInInspector]
    public GameObject weaponHolder;
    /// <summary>
    /// Rounds left; set to 3 by setup and refilled to 3 whenever the weapon is disabled.
    /// </summary>
    [HideInInspector]
    public int ammo;
    [HideInInspector]
    public bool canBePickedUp;

    private Collider colliderComp;
    private Rigidbody rbComp;
    private AudioSource audioComp;
    private float screenShakeTime;
    private float screenShakeStrength;
    /// <summary>
    /// Guards WeaponInitSetup so its body runs once, from whichever of OnEnable or Pickup comes
    /// first.
    /// </summary>
    private bool weaponInit = true;
    
    private void OnEnable()
    {
        WeaponInitSetup();
        // Runs on every activation after setup, so it overrides the trigger setting that setup
        // leaves; a reactivated weapon is solid until picked up.
        colliderComp.isTrigger = false;
    }

    public void Attack()
    {
        // With zero ammo Attack does nothing: no bullet, shake or sound.
        if(ammo > 0)
        {
            ammo -= 1;

            switch(weaponType)
            {
                case RangedWeaponType.pistol:
                    // Pistol shots get a random yaw of up to 2 degrees either side and shotgun
                    // shots up to 1 degree; the grenade launcher and bazooka fire straight along
                    // the holder's facing.
                    Quaternion newRotation = Quaternion.Euler(new Vector3(0f, Random.Range(-2f, 2f), 0f));
                    GameObject newPistolBullet = ObjectPooler.current.GetPistolBullet();
                    newPistolBullet.SetActive(true);
                    // The bullet's rotation comes from the holder, not from the weapon's own
                    // rotation.
                    newPistolBullet.GetComponent<BulletController>().ActivateBullet(weaponHolder, transform.position + (weaponHolder.transform.forward * 1f), weaponHolder.transform.rotation * newRotation);
                break;
                case RangedWeaponType.shotgun:
                    Quaternion newShotgunRotation = Quaternion.Euler(new Vector3(0f, Random.Range(-1f, 1f), 0f));
                    GameObject newShotgunBullet = ObjectPooler.current.GetShotgunBullet();
                    newShotgunBullet.SetActive(true);
                    newShotgunBullet.GetComponent<BulletController>().ActivateBullet(weaponHolder, transform.position + (weaponHolder.transform.forward * 1f), weaponHolder.transform.rotation * newShotgunRotation);
                break;
                case RangedWeaponType.grenadeLauncher:
                    GameObject newGrenadeLauncherBullet = ObjectPooler.current.GetGrenadeLauncherBullet();
                    newGrenadeLauncherBullet.SetActive(true);
                    newGrenadeLauncherBullet.GetComponent<BulletController>().ActivateBullet(weaponHolder, transform.position + (weaponHolder.transform.forward * 1f), weaponHolder.transform.rotation);
                break;
                case RangedWeaponType.bazooka:
                    GameObject newBazookaBullet = ObjectPooler.current.GetBazookaBullet();
                    newBazookaBullet.SetActive(true);
                    newBazookaBullet.GetComponent<BulletController>().ActivateBullet(weaponHolder, transform.position + (weaponHolder.transform.forward * 1f), weaponHolder.transform.rotation);
                break;
            }

            if (weaponHolder.CompareTag("Player"))
            {
                weaponHolder.GetComponent<PlayerController>().VibratePlayerController(0.4f, 0.1f);
            }

            // The shake values come from WeaponInitSetup; a type not listed there leaves both at
            // zero.
            CameraController.current.ActivateScreenShake(screenShakeTime, screenShakeStrength);
            audioComp.Play();
        }
    }

    /// <summary>
    /// Mounts the weapon at the parent's exact pose. The collider becomes a trigger and the body
    /// kinematic, so the held weapon follows the mount and does not push other bodies.
    /// </summary>
    public GameObject Pickup(GameObject newWeaponHolder, Transform newParent)
    {
        WeaponInitSetup();

        weaponHolder = newWeaponHolder;
        transform.SetParent(newParent);
        transform.position = newParent.position;
        transform.rotation = newParent.rotation;
        
        canBePickedUp = false;
        colliderComp.isTrigger = true;
        rbComp.isKinematic = true;
        rbComp.useGravity = false;

        return gameObject;
    }
    
    /// <summary>
    /// The velocity argument is not read; the weapon is detached and DisableWeapon refills and
    /// deactivates it.
    /// </summary>
    public void DropWeapon(Vector3 externalVelocity)
    {
        weaponHolder = null;
        transform.SetParent(null);
        DisableWeapon();
    }

    /// <summary>
    /// Caches components, gives full ammo, and sets the shake per type, from pistol (0.05, 0.2) up
    /// to bazooka (0.065, 0.35).
    /// </summary>
    private void WeaponInitSetup()
    {
        if(weaponInit)
        {
            weaponInit = false;
            colliderComp = GetComponent<Collider>();
            rbComp = GetComponent<Rigidbody>();
            audioComp = GetComponent<AudioSource>();
            canBePickedUp = true;
            ammo = 3;

            switch(weaponType)
            {
                case RangedWeaponType.pistol:
                    screenShakeTime = 0.05f;
                    screenShakeStrength = 0.2f;
                break;
                case RangedWeaponType.shotgun:
                    screenShakeTime = 0.055f;
                    screenShakeStrength = 0.2f;
                break;
                case RangedWeaponType.grenadeLauncher:
                    screenShakeTime = 0.06f;
                    screenShakeStrength = 0.3f;
                break;
                case RangedWeaponType.bazooka:
                    screenShakeTime = 0.065f;
                    screenShakeStrength = 0.35f;
                break;
            }

            colliderComp.isTrigger = true;
            rbComp.isKinematic = true;
            rbComp.useGravity = false;
        }
    }

    private void ResetWeapon()
    {
            // Returns the weapon to its pickup-ready, full-ammo state.
            canBePickedUp = true;
            ammo = 3;
    }

    private void DisableWeapon()
    {
        // Ammo is reset before deactivation so the next activation starts with 3 rounds.
        ResetWeapon();
        gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        // Cancels any pending Invoke on this component when it is destroyed.
        CancelInvoke();
    }
}
