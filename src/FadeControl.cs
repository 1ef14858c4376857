using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Screen-wide fade overlay; FadeIn/FadeOut animate, Transparent/Opaque snap and stop the animator.
/// </summary>
public class FadeControl : MonoBehaviour
{
	// Init Variables
	public static FadeControl current;
	public Image background;
	public Color transparentColor;
	public Color opaqueColor;
	bool initialized;
	Animator animComp;

	// On Awake
	void Awake()
	{
		// The last one to wake becomes the shared instance other scripts call.
		current = this;
		InitFadeControl();
	}

	// This triggers the fade in animation
	public void FadeIn()
	{
		// Cancel any pending function invokes
		CancelInvoke("FadeIn");
		// Activate animator if fade control is not active
		if (!animComp.enabled)
		{
			animComp.enabled = true;
		}
		// The start colour is set before the trigger, so the animation always begins from opaque.
		background.color = opaqueColor;
		animComp.SetTrigger("FadeIn");
	}

	// This triggers the fade out animation
	public void FadeOut()
	{
		// Cancel any pending function invokes
		CancelInvoke("FadeOut");
		// Activate animator if fade control is not active
		if (!animComp.enabled)
		{
			animComp.enabled = true;
		}
		background.color = transparentColor;
		animComp.SetTrigger("FadeOut");
	}

	// This disables the animator and sets final color to transparent
	public void Transparent()
	{
		// Cancel any pending function invokes
		CancelInvoke("Transparent");
		// Disable animator if fade control is active
		if (animComp.enabled)
		{
			// The animator is disabled so it cannot overwrite the colour set below.
			animComp.enabled = false;
		}
		background.color = transparentColor;
	}

	// This disables the animator and sets final color to opaque
	public void Opaque()
	{
		// Cancel any pending function invokes
		CancelInvoke("Opaque");
		// Disable animator if fade control is active
		if (animComp.enabled)
		{
			animComp.enabled = false;
		}
		background.color = opaqueColor;
	}

	// This initializes fade control
	void InitFadeControl()
	{
		if (!initialized)
		{
			initialized = true;
			animComp = GetComponent<Animator>();
		}
	}

	// On Destroy
	void OnDestroy()
	{
		CancelInvoke();
		// Only clears the shared instance if it still refers to this one.
		if (current == this)
		{
			current = null;
		}
	}
}
