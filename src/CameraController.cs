/*
 * Positions the scene camera for each mode and eases it toward a goal pose every frame, with a
 * chromatic aberration hit effect and random screen shake on top. Start picks menu or level mode
 * from the active scene name and calls UpdateCameraType, which snaps the transform to a fixed
 * preset pose and resets effect state. LateUpdate then lerps toward newPosition and newRotation,
 * which UpdateCamera or the DynamicCamera coroutine may move. Effects are switched on by public
 * calls and ended by named Invoke timers. The screenshot button hands control to
 * ScreenshotController on the same object and disables this component until that one re-enables
 * it.
 */
using System.Collections;
using UnityStandardAssets.CinematicEffects;
using UnityEngine;
using UnityEngine.SceneManagement;
using Rewired;

public class CameraController : MonoBehaviour {

	/// <summary>
	/// Set in Awake to the newest instance and cleared in OnDestroy only if it still points here,
	/// so destroying an older camera does not null out a newer one.
	/// </summary>
	public static CameraController current;
	public GameData.CameraType cameraType;
	public bool active;
	/// <summary>
	/// Preset pose for the current camera type; UpdateCamera and DynamicCamera offset from it, and
	/// ScreenshotController restores it when switching back to orthographic.
	/// </summary>
	[HideInInspector] public Vector3 startPosition;
	[HideInInspector] public Quaternion startRotation;

	private Transform target;
	private Camera cameraComponent;
	private Quaternion newRotation;
	private Vector3 newPosition;
	/// <summary>
	/// Lerp rates that are multiplied by Time.deltaTime. The menu case leaves them untouched, so in
	/// menu mode they keep whatever was last set, which is zero straight after Start.
	/// </summary>
	private float rotationSmoothing;
	private float positionSmoothing;
	private bool dynamicCameraActive;
	/// <summary>
	/// Baseline aberration amount, captured in UpdateCameraType and written back by
	/// DeactivateHitEffect.
	/// </summary>
	private float originalChromaticAberrationValue;
	private bool hitEffect, screenShake;
	private float screenShakeStrength;
	private Player rewiredPlayer;

	// SET CAMERA
	void Awake() {
		current = this;
	}

	void Start() {
		active = true;
		cameraComponent = GetComponent<Camera>();
		rewiredPlayer = ReInput.players.GetPlayer(0);
		startPosition = transform.position;
		startRotation = transform.rotation;
		newRotation = transform.rotation;
		newPosition = transform.position;
		rotationSmoothing = 0f;
		positionSmoothing = 0f;
		screenShake = false;
		screenShakeStrength = 0f;

		if (SceneManager.GetActiveScene().name == "Main") {
			cameraType = GameData.CameraType.menu;
		}
		else {
			cameraType = GameData.CameraType.level;
		}

		// Screenshot mode stays off until ActivateScreenshotMode enables this component.
		GetComponent<ScreenshotController>().enabled = false;

		UpdateCameraType(cameraType, null);
		UpdateCameraPostProcessingEffects();
	}

	// UPDATE CAMERA EVERY FRAME

	void LateUpdate() {
		if ( active ) {
			if ( rewiredPlayer.GetButtonDown( "ScreenshotMode" ) ) {
				// Screenshot mode only opens outside the Main scene, in the Windows editor, and
				// while the level both allows pausing and is running.
				if ( SceneManager.GetActiveScene().name != "Main" && Application.platform == RuntimePlatform.WindowsEditor && LevelControl.current.pauseAllowed && LevelControl.current.levelOngoing ) {
					// ALLOW SCREENSHOTS TO WORK ON JOYSTICK BEFORE ANIMATIONS HAVE FINISHED
					Invoke( "ActivateScreenshotMode", 0.001f );
					// Returning skips this frame's camera update; the invoked method takes over
					// shortly after.
					return;
				}
			}
			UpdateCamera();
			// The lerp factor is rate times frame time. With positionSmoothing 0.9 at 60 fps, each
			// frame closes about 1.5% of the remaining gap, an exponential ease toward the goal.
			transform.rotation = Quaternion.Lerp( transform.rotation, newRotation, rotationSmoothing * Time.deltaTime );
			transform.position = Vector3.Lerp( transform.position, newPosition, positionSmoothing * Time.deltaTime );
			UpdateEffects();
			// Shake is applied after the lerp, so the next frame's lerp starts from the jittered
			// position and part of each offset carries over.
			if ( screenShake ) {
				ScreenShakeEffect();
			}
		}
	}

	// UPDATE ACTUAL CAMERA

	void UpdateCamera() {
		switch ( cameraType ) {
			case GameData.CameraType.menu:
				break;
			case GameData.CameraType.level:
				break;
			case GameData.CameraType.levelWinner:
				if ( target ) {
					// Follows the target horizontally, with each axis clamped to ±17 before being
					// added to the preset, while height stays at the preset. For example, a target
					// at x 30 gives an x offset of 17.
					newPosition = startPosition + new Vector3( Mathf.Clamp( target.position.x, -17f, 17f ), 0f, Mathf.Clamp( target.position.z , - 17f , 17f ) );
					newRotation = startRotation;
				}
				break;
		}
	}

	// CHANGE CAMERA TYPE

	public void UpdateCameraType( GameData.CameraType newCameraType, Transform newTarget ) {
		cameraType = newCameraType;
		target = newTarget;
		// An active hit effect is ended first, so the amount read here as the baseline is the one
		// it restores, not one of its random values.
		if ( hitEffect ) {
			DeactivateHitEffect();
		}
		// Reading this requires a LensAberrations component on the same object.
		originalChromaticAberrationValue = GetComponent<LensAberrations>().chromaticAberration.amount;
		hitEffect = false;
		screenShake = false;
		screenShakeStrength = 0f;

		switch ( newCameraType ) {
			case GameData.CameraType.menu:
				startPosition = new Vector3( -1.5f , 16f , -19f );
				startRotation = Quaternion.Euler( new Vector3( 40f , 0f , 0f ) );
				cameraComponent.orthographic = true;
				cameraComponent.orthographicSize = 3.8f;
				break;
			case GameData.CameraType.level:
				startPosition = new Vector3( 0f , 31f , -45f );
				startRotation = Quaternion.Euler( new Vector3( 35f , 0f , 0f ) );
				cameraComponent.orthographic = true;
				cameraComponent.orthographicSize = 10f;
				// The level and winner views share a pose but differ in zoom and follow rate; the
				// winner view chases its target faster.
				positionSmoothing = 0.9f;
				rotationSmoothing = 0.2f;
				break;
			case GameData.CameraType.levelWinner:
				startPosition = new Vector3( 0f , 31f , -45f );
				startRotation = Quaternion.Euler( new Vector3( 35f, 0f , 0f ) );
				cameraComponent.orthographic = true;
				cameraComponent.orthographicSize = 3.5f;
				positionSmoothing = 4f;
				rotationSmoothing = 0.2f;
				break;
		}

		// Both the transform and the goals are snapped, so a type change cuts to the new pose
		// instead of easing into it.
		transform.position = startPosition;
		transform.rotation = startRotation;
		newPosition = startPosition;
		newRotation = startRotation;
	}

	// CHANGE CAMERA POST PROCESSING EFFECTS

	public void UpdateCameraPostProcessingEffects() {
		// All five effects are switched off first and turned back on only when the GameData flag
		// is set, so calling this again applies a changed setting.
		GetComponent<Bloom>().enabled = false;
		GetComponent<AmbientOcclusion>().enabled = false;
		GetComponent<LensAberrations>().enabled = false;
		GetComponent<TonemappingColorGrading>().enabled = false;
		GetComponent<AntiAliasing>().enabled = false;

		if ( GameData.postProcessingEffects ) {
			GetComponent<Bloom>().enabled = true;
			GetComponent<AmbientOcclusion>().enabled = true;
			GetComponent<LensAberrations>().enabled = true;
			GetComponent<TonemappingColorGrading>().enabled = true;
			GetComponent<AntiAliasing>().enabled = true;
		}
	}

	// UPDATE EFFECTS

	void UpdateEffects() {
		HitEffect();
	}

	// STOP ALL CURRENT ACTIVE EFFECTS

	public void StopAllEffects() {
		DeactivateHitEffect();
	}

	// ADD HIT EFFECT

	public void ActivateHitEffect( float hitEffectTime ) {
		// Requests made while no level is running are dropped. Repeated calls queue more
		// DeactivateHitEffect invokes, and the first to fire cancels the rest.
		if ( LevelControl.current.levelOngoing ) {
			hitEffect = true;
			Invoke( "DeactivateHitEffect" , hitEffectTime );
		}
	}

	// CAMERA HIT EFFECT

	void HitEffect() {
		if ( hitEffect ) {
			// Produces a magnitude between 4 and 6 of either sign every frame. A draw of 1.2 is
			// raised to 4, -5 stays -5, and exactly 0 takes the negative branch and becomes -4.
			float value = Random.Range( -6f , 6f );
			if ( value > 0f ) {
				value = Mathf.Clamp( value , 4f , 8f );
			}
			else {
				value = Mathf.Clamp( value , -8f , -4f );
			}
			GetComponent<LensAberrations>().chromaticAberration.amount = value;
		}
	}

	// ADD SCREEN SHAKE

	public void ActivateScreenShake( float screenShakeTime , float newScreenShakeStrength ) {
		// Cancelling first lets a new shake replace the old timer, so the duration counts from
		// this call.
		CancelInvoke( "DeactivateScreenShake" );
		if ( LevelControl.current.levelOngoing ) {
			screenShake = true;
			screenShakeStrength = newScreenShakeStrength;
			Invoke( "DeactivateScreenShake" , screenShakeTime );
		}
	}

	// REMOVE SCREEN SHAKE

	public void DeactivateScreenShake() {
		screenShake = false;
		CancelInvoke( "DeactivateScreenShake");
	}

	// SCREEN SHAKE EFFECT

	void ScreenShakeEffect() {
		// Adds an independent random offset within ±strength on each axis, every frame.
		transform.position = transform.position + new Vector3( Random.Range( -screenShakeStrength , screenShakeStrength ) , Random.Range( -screenShakeStrength , screenShakeStrength ) , Random.Range( -screenShakeStrength , screenShakeStrength ) );
	}

	// ACTIVATE SCREENSHOT MODE

	public void ActivateScreenshotMode() {
		// Freezes time, enables the Screenshot controller map for player 0, and swaps this
		// component for ScreenshotController. Disabling this component runs OnDisable, which
		// cancels its invokes and coroutines.
		CancelInvoke( "ActivateScreenshotMode" );
		LevelControl.current.screenshotMode = true;
		Time.timeScale = 0f;
		ReInput.players.GetPlayer(0).controllers.maps.SetMapsEnabled(true, "Screenshot");
		GetComponent<ScreenshotController>().enabled = true;
		enabled = false;
	}

	// REMOVE HIT EFFECT

	public void DeactivateHitEffect() {
		CancelInvoke( "DeactivateHitEffect" );
		hitEffect = false;
		GetComponent<LensAberrations>().chromaticAberration.amount = originalChromaticAberrationValue;
	}

	// MOVE CAMERA DYNAMICALLY IN CERTAIN MODES TO BRING CHARACTERS TOGETHER
	IEnumerator DynamicCamera() {
        // Recomputes every 0.1 s of scaled time rather than each frame; LateUpdate does the easing
        // in between.
        while (dynamicCameraActive) {
			if ( cameraType == GameData.CameraType.level ) {
				if ( LevelControl.current.charactersAlive > 0 ) {
					// CALCULATE CENTER POINT OF ALL CHARACTERS
					float positionX = 0;
					float positionZ = 0;
					for ( int i = 0 ; i < LevelControl.current.characters.Length ; i++ ) {
						if ( LevelControl.current.characters[i] != null ) {
							// Only characters with a PlayerController or BotController that is not
							// dead count toward the sum.
							if ( ( LevelControl.current.characters[i].GetComponent<PlayerController>() != null && LevelControl.current.characters[i].GetComponent<PlayerController>().state != GameData.CharacterState.dead ) || ( LevelControl.current.characters[i].GetComponent<BotController>() != null && LevelControl.current.characters[i].GetComponent<BotController>().state != GameData.CharacterState.dead ) ) {
								positionX += LevelControl.current.characters[i].transform.position.x;
								positionZ += LevelControl.current.characters[i].transform.position.z;
							}
						}
					}
					// Divides by LevelControl's alive count. For example, two alive characters at
					// x 3 and x 5 average to 4, which is clamped to 2, so the goal sits 2 units
					// right of the preset.
					positionX /= LevelControl.current.charactersAlive;
					positionZ /= LevelControl.current.charactersAlive;
					positionX = Mathf.Clamp( positionX , -2f , 2f );
					positionZ = Mathf.Clamp( positionZ , -2f , 2f );
					newPosition = new Vector3( startPosition.x + positionX , startPosition.y , startPosition.z + positionZ ); 
					newRotation = startRotation;
				}
				else {
					newPosition = startPosition;
					newRotation = startRotation;
				}
			}
			yield return new WaitForSeconds(0.1f);
		}
	}

	// CLAMP CAMERA ANGLE

	float ClampCameraAngle(float angle, float min, float max) {
        // Wraps the angle by at most one turn, then clamps it.
        if (angle < -360F) {
			angle += 360F;
		}
        if (angle > 360F) {
			angle -= 360F;
		}
        return Mathf.Clamp(angle, min, max);
    }

	// ACTIVATE DYNAMIC CAMERA

	public void ActivateDynamicCamera() {
		dynamicCameraActive = true;
		// Each call starts another loop, and every loop exits once the flag is cleared.
		StartCoroutine( DynamicCamera() );
	}

		// DEACTIVATE DYNAMIC CAMERA

	public void DeactivateDynamicCamera() {
		dynamicCameraActive = false;
		StopCoroutine( DynamicCamera() );
	}

	/// <summary>
	/// Disabling, as screenshot mode does, drops pending effect timers and the dynamic camera loop.
	/// </summary>
	void OnDisable() {
		CancelInvoke();
		StopAllCoroutines();
	}

	void OnDestroy() {
		CancelInvoke();
		StopAllCoroutines();

		if ( current == this ) {
			current = null;
		}
	}
}
