/*
 * Flies a free photo camera while game time is frozen. CameraController enables it, and it hands
 * control back when the screenshot button is pressed again. Each LateUpdate reads Rewired actions
 * for player 0: projection toggle, movement, lift, slow motion, rotation, single-frame stepping
 * and capture. Capture renders the main camera offscreen at a multiple of the screen size and
 * writes a PNG under the persistent data path, numbered from a counter in GameData.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using Rewired;

public class ScreenshotController : MonoBehaviour {

	private float turnSpeed;
	private float thrustSpeed;
	private float rotateX;
	private float rotateY;
	private Player rewiredPlayer;
	private bool slowMotionMode;

	private int screenshotSize;
	private string screenshotName, savePath;

	// --------------------

	void Start() {
		rewiredPlayer = ReInput.players.GetPlayer(0);
		turnSpeed = 2f;
		thrustSpeed = 1f;
		screenshotSize = 4;
		screenshotName = "Screenshot ";
		savePath = Application.persistentDataPath + Path.DirectorySeparatorChar;
	}

	/// <summary>
	/// Runs each time screenshot mode opens, so slow motion starts off and rotation resumes from
	/// the camera's current angles.
	/// </summary>
	void OnEnable() {
		slowMotionMode = false;
		rotateX = transform.eulerAngles.x;
		rotateY = transform.eulerAngles.y;
	}

	// --------------------

	void LateUpdate() {
		// DEACTIVATE SCREENSHOT MODE
		if ( rewiredPlayer.GetButtonDown( "ScreenshotMode" ) ) {
			DeactivateScreenshotMode();
		}
		// CHANGE PROJECTION
		else if ( rewiredPlayer.GetButtonDown( "ScreenshotProjection" ) ) {
			// Perspective uses a 20° field of view. Returning to orthographic also restores size
			// 10 and the CameraController preset pose.
			if ( Camera.main.orthographic ) {
				Camera.main.orthographic = false;
				Camera.main.fieldOfView = 20;
			}
			else {
				Camera.main.orthographic = true;
				Camera.main.orthographicSize = 10f;
				Camera.main.transform.position = GetComponent<CameraController>().startPosition;
				Camera.main.transform.rotation = GetComponent<CameraController>().startRotation;
			}
		}
		else {
			// MOVEMENT
			if ( rewiredPlayer.GetButton( "ScreenshotThrust" ) ) {
				thrustSpeed = 4f;
			}
			else {
				thrustSpeed = 1f;
			}
			// HORIZONTAL
			if ( rewiredPlayer.GetAxisRaw( "ScreenshotHorizontal" ) != 0 ) {
				// Moves 0.035 units per frame at full axis, or 0.14 with thrust held. Steps are
				// per frame rather than time-scaled, so they still work at timeScale 0.
				transform.position = transform.position + transform.right * ( rewiredPlayer.GetAxisRaw( "ScreenshotHorizontal" ) * 0.035f * thrustSpeed );
			}
			// VERTICAL
			if ( rewiredPlayer.GetAxisRaw( "ScreenshotVertical" ) != 0 ) {
				transform.position = transform.position + transform.forward * ( rewiredPlayer.GetAxisRaw( "ScreenshotVertical" ) * 0.035f * thrustSpeed );
			}
			// UP
			if ( rewiredPlayer.GetButton( "ScreenshotUp" ) ) { 
				transform.position = transform.position + new Vector3( 0f , 0.035f * thrustSpeed , 0f );
			}
			// DOWN
			if ( rewiredPlayer.GetButton( "ScreenshotDown" ) ) { 
				transform.position = transform.position - new Vector3( 0f , 0.035f * thrustSpeed , 0f );
			}
			// SET TIME SPEED
			if ( rewiredPlayer.GetButtonDown( "ScreenshotSlowMotion" ) ) {
				// Toggles between frozen at 0 and slow motion at 0.1.
				if ( slowMotionMode ) {
					slowMotionMode = false;
					Time.timeScale = 0f;
				}
				else {
					slowMotionMode = true;
					Time.timeScale = 0.1f;
				}
			}
			if ( slowMotionMode ) {
				// The speed axis is ignored while the rotate button is held. Each frame the axis
				// is pressed changes the scale by 0.05, and the result is kept between 0.1 and
				// 0.9.
				if ( !rewiredPlayer.GetButton( "ScreenshotRotate" ) && rewiredPlayer.GetAxisRaw( "ScreenshotSlowMotionSpeed" ) != 0 ) {
					if ( rewiredPlayer.GetAxisRaw( "ScreenshotSlowMotionSpeed" ) > 0 ) {
						Time.timeScale += 0.05f;
					}
					else if ( rewiredPlayer.GetAxisRaw( "ScreenshotSlowMotionSpeed" ) < 0 ) {
						Time.timeScale -= 0.05f;
					}
				}
				Time.timeScale = Mathf.Clamp( Time.timeScale , 0.1f , 0.9f );
			}

			// ROTATION
			if ( rewiredPlayer.GetButton( "ScreenshotRotate" ) ) {
				rotateY += rewiredPlayer.GetAxis( "ScreenshotRotateY" ) * turnSpeed;
	            rotateX += rewiredPlayer.GetAxis( "ScreenshotRotateX" ) * turnSpeed;
				// Angles accumulate freely but are wrapped by one turn and clamped to ±360.
				rotateX = ClampCameraAngle( rotateX , -360f , 360f );
				rotateY = ClampCameraAngle( rotateY , -360f , 360f );
				transform.rotation = Quaternion.Euler( rotateX , rotateY , 0f );
			}

			// MOVE ONE FRAME AHEAD
			if ( rewiredPlayer.GetButtonDown( "ScreenshotNextFrame" ) ) {
				// Lets one frame of game time pass at 0.9 scale, then sets the scale back to 0.
				StartCoroutine( AdvanceOneFrame() );
			}
			// SCREENSHOT
			if ( rewiredPlayer.GetButtonDown( "ScreenshotCapture" ) ) {
				CaptureScreenshot();
			}
		}
	}

	// --------------------

	// CLAMP CAMERA ANGLE

	float ClampCameraAngle(float angle, float min, float max) {
        if (angle < -360f) {
			angle += 360f;
		}
        if (angle > 360f) {
			angle -= 360f;
		}
        return Mathf.Clamp(angle, min, max);
    }

	// --------------------

	void DeactivateScreenshotMode() {
		// Restores normal time, clears Unity's input axes and re-enables CameraController. Passing
		// its current type back to UpdateCameraType snaps the camera to the preset pose and resets
		// its effects.
		LevelControl.current.screenshotMode = false;
		Time.timeScale = 1f;
		Input.ResetInputAxes();
		GetComponent<CameraController>().enabled = true;
		GetComponent<CameraController>().UpdateCameraType( GetComponent<CameraController>().cameraType , null );
		enabled = false;
	}

	// --------------------

	IEnumerator AdvanceOneFrame() {
		Time.timeScale = 0.9f;
		yield return null;
		Time.timeScale = 0f;
	}

	// --------------------

	// CAPTURE SCREENSHOT AND FILE

	void CaptureScreenshot() {
		// At size 4, a 1920×1080 screen gives a 7680×4320 capture.
		int width = Screen.width * screenshotSize;
		int height = Screen.height * screenshotSize;

		RenderTexture rt = new RenderTexture( width, height, 24 );
		// Rendering into the texture and then reading while it is active copies the pixels. The
		// target and active texture are cleared before the temporaries are destroyed.
		Camera.main.targetTexture = rt;
		Texture2D screenShot = new Texture2D( width, height, TextureFormat.RGB24, false );

		Camera.main.Render();

		RenderTexture.active = rt;
		screenShot.ReadPixels( new Rect( 0f, 0f , width , height ) , 0 , 0 );

		Camera.main.targetTexture = null;
		RenderTexture.active = null;
		Destroy( rt );
		byte[] bytes = screenShot.EncodeToPNG();
		Destroy( screenShot );
		// The counter is formatted to three digits, so 7 becomes 007. It is incremented only after
		// the write, so a write that throws leaves the number unused.
		string filename = savePath + screenshotName + GameData.screenshotNumber.ToString( "000" ) + " - Akuto_ Mad World - Build " + GameData.build.ToString() + ".png";
		File.WriteAllBytes( filename , bytes );
		GameData.screenshotNumber++;
	}
}
