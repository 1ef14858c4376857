/*
 * Keeps pools of prefab copies so gameplay code reuses inactive objects instead of instantiating
 * and destroying them. Awake publishes the component through the static current field and fills
 * each pool with a set number of inactive copies parented under pooledObjects. The Get methods
 * hand out an inactive copy without activating it, and most pools grow by one when every copy is
 * in use, while GetPlayer and GetBot return a fixed slot. DeactivateAllPooledObjects switches
 * every pool back off and moves copies to the pool root, replacing used ragdolls with fresh
 * copies.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPooler : MonoBehaviour {

    /// <summary>
    /// Assigned in Awake and cleared in OnDestroy; another component's Awake may run before this
    /// one, so reading it there can give null.
    /// </summary>
    public static ObjectPooler current;

    /// <summary>
    /// Parent for every copy created here, and the transform DeactivatePooledObjects moves copies
    /// back under.
    /// </summary>
    public Transform pooledObjects;

    /// <summary>
    /// Prefabs the pools copy; the pools other than players and bots instantiate from them again
    /// when they run out.
    /// </summary>
    public GameObject player;
    public GameObject bot;
    public GameObject ragdoll;
    public GameObject katana;
    public GameObject pistol;
    public GameObject shotgun;
    public GameObject grenadeLauncher;
    public GameObject bazooka;
    public GameObject pistolBullet;
    public GameObject shotgunBullet;
    public GameObject grenadeLauncherBullet;
    public GameObject bazookaBullet;
    public GameObject bloodParticle;
    public GameObject sparkParticle;
    public GameObject bulletHitParticle;
    public GameObject bulletSmokeTrailParticle;
    public GameObject explosionParticle;
    public GameObject characterSpawnParticle;
    public GameObject characterInvulnerabilityParticle;
    public GameObject itemSpawnParticle;
    public GameObject soundEffectControl;


    /// <summary>
    /// One list per prefab; Awake replaces each of these empty lists with the one NewPooledList
    /// builds.
    /// </summary>
    private List<GameObject> players = new List<GameObject>();
	private List<GameObject> bots = new List<GameObject>();
    private List<GameObject> ragdolls = new List<GameObject>();
    private List<GameObject> katanas = new List<GameObject>();
    private List<GameObject> pistols = new List<GameObject>();
    private List<GameObject> shotguns = new List<GameObject>();
    private List<GameObject> grenadeLaunchers = new List<GameObject>();
    private List<GameObject> bazookas = new List<GameObject>();
    private List<GameObject> pistolBullets = new List<GameObject>();
    private List<GameObject> shotgunBullets = new List<GameObject>();
    private List<GameObject> grenadeLauncherBullets = new List<GameObject>();
    private List<GameObject> bazookaBullets = new List<GameObject>();
    private List<GameObject> bloodParticles = new List<GameObject>();
    private List<GameObject> sparkParticles = new List<GameObject>();
    private List<GameObject> bulletHitParticles = new List<GameObject>();
    private List<GameObject> bulletSmokeTrailParticles = new List<GameObject>();
    private List<GameObject> explosionParticles = new List<GameObject>();
    private List<GameObject> characterSpawnParticles = new List<GameObject>();
    private List<GameObject> characterInvulnerabilityParticles = new List<GameObject>();
    private List<GameObject> itemSpawnParticles = new List<GameObject>();
    private List<GameObject> soundEffectControls = new List<GameObject>();

    private void Awake() {

        current = this;

        // Players and bots get exactly four slots each, which GetPlayer and GetBot index directly,
        // while every other count is only a starting size that can grow on demand.
        players = NewPooledList(players, 4, player);
        bots = NewPooledList(bots, 4, bot);
        ragdolls = NewPooledList(ragdolls, 50, ragdoll);
        katanas = NewPooledList(katanas, 20, katana);
        pistols = NewPooledList(pistols, 4, pistol);
        shotguns = NewPooledList(shotguns, 4, shotgun);
        grenadeLaunchers = NewPooledList(grenadeLaunchers, 4, grenadeLauncher);
        bazookas = NewPooledList(bazookas, 4, bazooka);
        pistolBullets = NewPooledList(pistolBullets, 12, pistolBullet);
        shotgunBullets = NewPooledList(shotgunBullets, 12, shotgunBullet);
        grenadeLauncherBullets = NewPooledList(grenadeLauncherBullets, 12, grenadeLauncherBullet);
        bazookaBullets = NewPooledList(bazookaBullets, 12, bazookaBullet);
        bloodParticles = NewPooledList(bloodParticles, 20, bloodParticle);
        sparkParticles = NewPooledList(sparkParticles, 6, sparkParticle);
        bulletHitParticles = NewPooledList(bulletHitParticles, 4, bulletHitParticle);
        bulletSmokeTrailParticles = NewPooledList(bulletSmokeTrailParticles, 8, bulletSmokeTrailParticle);
        explosionParticles = NewPooledList(explosionParticles, 6, explosionParticle);
        characterSpawnParticles = NewPooledList(characterSpawnParticles, 6, characterSpawnParticle);
        characterInvulnerabilityParticles = NewPooledList(characterInvulnerabilityParticles, 6, characterInvulnerabilityParticle);
        itemSpawnParticles = NewPooledList(itemSpawnParticles, 2, itemSpawnParticle);
        soundEffectControls = NewPooledList(soundEffectControls, 10, soundEffectControl);
    }

    /// <summary>
    /// Returns the copy at the given slot, 0 to 3 with four pooled players; an index outside that
    /// range throws rather than returning null. A slot already active in the hierarchy logs an
    /// error and yields null, so callers must check the result.
    /// </summary>
    public GameObject GetPlayer(int newPlayerNumber) {
        if (!players[newPlayerNumber].activeInHierarchy) {
            return players[newPlayerNumber];
        } else {
            Debug.LogError("Trying to return specific player but cannot find him or he is not inactive");
            return null;
        }
    }

    /// <summary>
    /// Same rules as GetPlayer, applied to the four bot slots.
    /// </summary>
    public GameObject GetBot(int newBotNumber) {
        if (!bots[newBotNumber].activeInHierarchy) {
            return bots[newBotNumber];
        } else {
            Debug.LogError("Trying to return specific bot but cannot find it or it is not inactive");
            return null;
        }
    }

    /// <summary>
    /// Each getter below returns an inactive copy but does not activate it; until the caller calls
    /// SetActive(true) on it, the next call returns that same object again.
    /// </summary>
    public GameObject GetRagdoll() {
        return ReturnPooledObject(ragdolls, ragdoll);
    }

    public GameObject GetKatana() {
        return ReturnPooledObject(katanas, katana);
    }

    public GameObject GetPistol() {
        return ReturnPooledObject(pistols, pistol);
    }

    public GameObject GetShotgun() {
        return ReturnPooledObject(shotguns, shotgun);
    }

    public GameObject GetGrenadeLauncher() {
        return ReturnPooledObject(grenadeLaunchers, grenadeLauncher);
    }

    public GameObject GetBazooka() {
        return ReturnPooledObject(bazookas, bazooka);
    }

    public GameObject GetPistolBullet() {
        return ReturnPooledObject(pistolBullets, pistolBullet);
    }

    public GameObject GetShotgunBullet() {
        return ReturnPooledObject(shotgunBullets, shotgunBullet);
    }

    public GameObject GetGrenadeLauncherBullet() {
        return ReturnPooledObject(grenadeLauncherBullets, grenadeLauncherBullet);
    }

    public GameObject GetBazookaBullet() {
        return ReturnPooledObject(bazookaBullets, bazookaBullet);
    }

    public GameObject GetBloodParticle() {
        return ReturnPooledObject(bloodParticles, bloodParticle);
    }

    public GameObject GetSparkParticle() {
        return ReturnPooledObject(sparkParticles, sparkParticle);
    }

    public GameObject GetBulletHitParticle() {
        return ReturnPooledObject(bulletHitParticles, bulletHitParticle);
    }

    public GameObject GetBulletSmokeTrailParticle() {
        return ReturnPooledObject(bulletSmokeTrailParticles, bulletSmokeTrailParticle);
    }

    public GameObject GetExplosionParticle() {
        return ReturnPooledObject(explosionParticles, explosionParticle);
    }

    public GameObject GetCharacterSpawnParticle() {
        return ReturnPooledObject(characterSpawnParticles, characterSpawnParticle);
    }

    public GameObject GetCharacterInvulnerabilityParticle() {
        return ReturnPooledObject(characterInvulnerabilityParticles, characterInvulnerabilityParticle);
    }

    public GameObject GetItemSpawnParticle() {
        return ReturnPooledObject(itemSpawnParticles, itemSpawnParticle);
    }

    public GameObject GetSoundEffectControl() {
        return ReturnPooledObject(soundEffectControls, soundEffectControl);
    }

    /// <summary>
    /// The incoming list is discarded and a fresh one built, so the result must be assigned back as
    /// Awake does. Each copy starts inactive so ReturnPooledObject treats it as free.
    /// </summary>
    private List<GameObject> NewPooledList(List<GameObject> list, int maxPoolAmount, GameObject newPooledObject) {
        list = new List<GameObject>();
        for (int i = 0; i < maxPoolAmount; i++) {
            GameObject pooledObject = Instantiate(newPooledObject);
            pooledObject.transform.SetParent(pooledObjects);
            pooledObject.SetActive(false);
            list.Add(pooledObject);
        }
        return list;
    }

    /// <summary>
    /// Linear scan for the first copy inactive in the hierarchy, so a copy whose own flag is on but
    /// which sits under an inactive parent also counts as free.
    /// </summary>
    private GameObject ReturnPooledObject(List<GameObject> pooledObjectList, GameObject pooledObject) {
        for (int i = 0; i < pooledObjectList.Count; i++) {
            if (!pooledObjectList[i].activeInHierarchy) {
                return pooledObjectList[i];
            }
        }

        // Every copy is in use, so the pool grows permanently: with all 12 pistol bullets active,
        // a thirteenth is created, the list keeps 13 entries, and later bulk deactivation covers
        // all 13.
        GameObject pooledGameObject = Instantiate(pooledObject);
        pooledGameObject.transform.SetParent(pooledObjects);
        pooledGameObject.SetActive(false);
        pooledObjectList.Add(pooledGameObject);
        Debug.Log("Created brand new pooled object " + pooledObject.name);

        return pooledGameObject;
    }

    /// <summary>
    /// Ragdolls take their own path because used ones are replaced rather than switched off and
    /// reused.
    /// </summary>
    public void DeactivateAllPooledObjects() {
        DeactivatePooledObjects(players);
        DeactivatePooledObjects(bots);
        DeactivatePooledRagdollObjects();
        DeactivatePooledObjects(katanas);
        DeactivatePooledObjects(pistols);
        DeactivatePooledObjects(shotguns);
        DeactivatePooledObjects(grenadeLaunchers);
        DeactivatePooledObjects(bazookas);
        DeactivatePooledObjects(pistolBullets);
        DeactivatePooledObjects(shotgunBullets);
        DeactivatePooledObjects(grenadeLauncherBullets);
        DeactivatePooledObjects(bazookaBullets);
        DeactivatePooledObjects(bloodParticles);
        DeactivatePooledObjects(sparkParticles);
        DeactivatePooledObjects(bulletHitParticles);
        DeactivatePooledObjects(bulletSmokeTrailParticles);
        DeactivatePooledObjects(explosionParticles);
        DeactivatePooledObjects(characterSpawnParticles);
        DeactivatePooledObjects(characterInvulnerabilityParticles);
        DeactivatePooledObjects(itemSpawnParticles);
        DeactivatePooledObjects(soundEffectControls);
    }

    private void DeactivatePooledObjects(List<GameObject> pooledObjectList) {
        for (int i = 0; i < pooledObjectList.Count; i++) {
            // activeSelf: an object in use may hang under a transform that is already inactive.
            if (pooledObjectList[i].activeSelf) {
                // Moving the copy back under the pool root first detaches it from whatever it was
                // attached to, so destroying that object later does not take the pooled copy with
                // it.
                pooledObjectList[i].transform.SetParent(pooledObjects);
                pooledObjectList[i].SetActive(false);
            }
        }
    }

    private void DeactivatePooledRagdollObjects() {
        // Unlike the other pools, this check uses activeInHierarchy, so a ragdoll switched on
        // under an inactive parent is left as it is.
        for (int i = 0; i < ragdolls.Count; i++) {
            if (ragdolls[i].activeInHierarchy) {
                // Destroy takes effect at the end of the frame, but the list slot is swapped at
                // once, so later lookups only see the fresh copy and nothing the used instance
                // changed carries over.
                Destroy(ragdolls[i]);

                GameObject pooledRagdoll = Instantiate(ragdoll);
                pooledRagdoll.transform.SetParent(pooledObjects);
                pooledRagdoll.SetActive(false);
                ragdolls[i] = pooledRagdoll;
            }
        }
    }

    private void OnDestroy() {
        // Clears the static reference only if it still points here, so destroying an older pooler
        // does not wipe the reference a newer one set in its Awake.
        if (current == this) {
            current = null;
        }
    }
}
