/*
 * Switches its object off timer seconds after each enable; disabling it earlier cancels that
 * pending call.
 */
using UnityEngine;

public class ParticleSystemControl : MonoBehaviour {
    public float timer;

    private void OnEnable() {
        Invoke("DisablePS", timer);
    }

    private void DisablePS() {
        gameObject.SetActive(false);
    }

    private void OnDisable() {
        CancelInvoke();
    }
}
