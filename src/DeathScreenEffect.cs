using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Switches one shared overlay between a 2D split-screen kill effect and a 3D whole-scene effect;
/// only one of the two child effects is active at a time.
/// </summary>
public class DeathScreenEffect : MonoBehaviour
{
	// Init Variables
	public GameObject deathEffect2D;
	public GameObject deathEffect3D;
	public RectTransform borderTop;
	public RectTransform borderBottom;
	public Transform mask;
	public Transform[] playerMasks;

	// This sets the death effect to a 2D effect on the player character when in split screen mode
	public void SetDeathEffect2D(Vector3 deathPosition)
	{
		// Disable 3D effect and enable 2D effect game objects
		deathEffect3D.SetActive(false);
		deathEffect2D.SetActive(true);
		// Reset camera effect to center and reset angle
		transform.position = Vector3.zero;
		transform.rotation = Quaternion.Euler(Vector3.zero);
		// Update top and bottom border positions
		Vector3 viewportPos = Camera.main.WorldToScreenPoint(deathPosition);
		// Borders sit 50 screen pixels above and below the death point, e.g. a death at screen y
		// 400 puts them at 450 and 350.
		borderTop.position = new Vector3(borderTop.position.x, viewportPos.y + 50f, 0);
		borderBottom.position = new Vector3(borderBottom.position.x, viewportPos.y - 50f, 0);
	}

	// This sets the death effect to a 3D effect for all players when in campaign or deathmatch
	public void SetDeathEffect3D(Vector3 deathPosition, GameObject shooter, GameObject victim)
	{
		// Disable 2D effect and enable 3D effect game objects
		deathEffect2D.SetActive(false);
		deathEffect3D.SetActive(true);
		// Set camera effect to be facing the player camera with the same angle
		transform.position = Camera.main.transform.position + Camera.main.transform.forward * 10f;
		// Subtracting the camera pitch from 360 gives the effect the inverse of the camera's tilt,
		// so it faces the camera.
		transform.rotation = Quaternion.Euler(360f - Camera.main.transform.eulerAngles.x, 0, 0);
		// Update outlines position and rotation to match player that was killed
		mask.localPosition = new Vector3(deathPosition.x, 0f, deathPosition.z);
		// Without both objects there is no kill direction, so the mask keeps its previous
		// rotation.
		if (shooter && victim)
		{
			Quaternion rotation = Quaternion.LookRotation(victim.transform.position - shooter.transform.position);
			// The 90 degree offset turns the mask to the shooter-to-victim direction; only yaw is
			// used, so height differences are ignored.
			mask.localRotation = Quaternion.Euler(0f, rotation.eulerAngles.y - 90f, 0);
		}
		// Reset effect masks
		for (int i = 0; i < playerMasks.Length; i++)
		{
			// Disable current effect
			playerMasks[i].gameObject.SetActive(false);
		}
		// Update player masks
		int count = 0;
		// Every character other than the shooter and victim gets its own mask, so playerMasks must
		// be at least as long as the number of such characters or indexing overflows.
		for (int i = 0; i < LevelControl.current.characters.Length; i++)
		{
			if (LevelControl.current.characters[i] && LevelControl.current.characters[i] != shooter && LevelControl.current.characters[i] != victim)
			{
				playerMasks[count].gameObject.SetActive(true);
				// Masks float 2.5 units above each bystander.
				playerMasks[count].position = LevelControl.current.characters[i].transform.position + new Vector3(0f, 2.5f, 0f);
				count++;
			}
		}
	}
}
