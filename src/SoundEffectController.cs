using UnityEngine;

/// <summary>
/// Pooled one-shot sound: plays the clip it is handed, then disables its object.
/// </summary>
public class SoundEffectController : MonoBehaviour {
    public void SoundEffectInitSetup(AudioClip clip) {
        AudioSource audioComp = GetComponent<AudioSource>();
        audioComp.clip = clip;
        audioComp.Play();
        Invoke("DisableSoundEffect", clip.length);
    }

    private void DisableSoundEffect() {
        gameObject.SetActive(false);
    }

    private void OnDisable() {
        // Stops a pending disable from an earlier activation reaching a reused instance.
        CancelInvoke();
    }
}
