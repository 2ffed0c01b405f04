using UnityEngine;

/// <summary>
/// Sits on the main camera and sets its orthographic size for the screen height, one size per
/// supported height. CameraRecorderComponent records these sizes and FrameActionCameraSetup gives
/// them back before calling UpdateCameraSize.
/// </summary>
public class CameraSize : MonoBehaviour
{
	public float h1536p = 3.84f;
	public float h1080p = 4f;
	public float h750p = 3.75f;
	public float h720p = 3.6f;
	public float h640p = 3.2f;

	// Awake rather than Start, so FollowTarget.Start already reads the final size.
	void Awake()
	{
		UpdateCameraSize();
	} // Awake

	/// <summary>
	/// Only those exact heights change the size. Any other height keeps the size the camera
	/// already has, which is why FrameActionCameraSetup sets its defaultSize first.
	/// </summary>
	public void UpdateCameraSize()
	{
		Camera cam = GetComponent<Camera>();

		switch (Screen.height)
		{
			case 1536:
				cam.orthographicSize = h1536p;
				break;
			case 1080:
				cam.orthographicSize = h1080p;
				break;
			case 750:
				cam.orthographicSize = h750p;
				break;
			case 720:
				cam.orthographicSize = h720p;
				break;
			case 640:
				cam.orthographicSize = h640p;
				break;
		}
	} // UpdateCameraSize
} // class CameraSize
