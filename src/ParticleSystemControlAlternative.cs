/*
 * Makes a looping particle effect follow its parent's position and rotation each frame; once
 * parent is null or destroyed, looping stops so live particles can finish, and the object disables
 * itself timer seconds later.
 */
using UnityEngine;

public class ParticleSystemControlAlternative : MonoBehaviour {
    public GameObject parent;
    public float timer;

    private bool disableInvoked = false;

    private void OnEnable() {
        disableInvoked = false;
        GetComponent<ParticleSystem>().loop = true;
    }

    private void Update() {
        if (parent == null) {
            // The flag keeps the stop from being rescheduled every frame while the delayed call is
            // pending.
            if (!disableInvoked) {
                disableInvoked = true;
                GetComponent<ParticleSystem>().loop = false;
                Invoke("DisablePS", timer);
            }
        } else {
            transform.position = parent.transform.position;
            transform.rotation = parent.transform.rotation;
        }
    }

    private void DisablePS() {
        parent = null;
        gameObject.SetActive(false);
    }

    private void OnDisable() {
        CancelInvoke();
    }
}
