/*
 * Main menu singleton that shows the cursor on mouse platforms and crossfades audio mixer
 * snapshots. FadeMusicIn moves over one second to the music and sfx snapshots indexed by the
 * GameData volumes, and FadeMusicOut moves to the silent master snapshot and sfx snapshot 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;

public class MainMenuControl : MonoBehaviour
{
    public static MainMenuControl current;

    public AudioMixerSnapshot masterSilentAudioSnapshot;
    public AudioMixerSnapshot[] musicAudioSnapshots;
    public AudioMixerSnapshot[] sfxAudioSnapshots;

    private void Awake()
    {
        // Set the MainMenuControl singleton to THIS.
        current = this;

        // Enable cursor control.
        if (GameData.mousePlatform)
        {
            Cursor.visible = true;
        }
    }

    private void Update()
    {
    }

    public void FadeMusicIn()
    {
        musicAudioSnapshots[GameData.musicVolume].TransitionTo(1f);
        sfxAudioSnapshots[GameData.sfxVolume].TransitionTo(1f);
    }

    public void FadeMusicOut()
    {
        masterSilentAudioSnapshot.TransitionTo(1f);
        sfxAudioSnapshots[0].TransitionTo(1f);
    }

    private void OnDestroy()
    {
        CancelInvoke();
        // Clears the singleton only if it still points at this instance.
        if (current == this)
        {
            current = null;
        }
    }
}
