/*
 * Rebuilds the recorded camera on playback. It finds the follow target by its numeric name,
 * attaches a new FollowTarget with freshly created min/max bound objects, and adds a background
 * sprite as a camera child. It then applies the recorded per-resolution sizes through CameraSize.
 */
using UnityEngine;

[System.Serializable]
public class FrameActionCameraSetup : FrameAction
{
    public int targetID;
    public Vector3 cameraMin;
    public Vector3 cameraMax;
    public Sprite backgroundSprite;
    public Vector3 backgroundScale;
	public Vector3 backgroundPosition;
	public Color backgroundColor;

    public float h1536p = 3.84f;
    public float h1080p = 4f;
    public float h750p = 3.75f;
    public float h720p = 3.6f;
    public float h640p = 3.2f;
    public float defaultSize = 3.2f;

    public override bool DoAction()
    {
        GameObject followTarget = GameObject.Find(targetID.ToString());
        // Returning false makes PlayRecording retry this action within the same PlayFrame call,
        // giving the target a chance to be created first.
        if (followTarget == null)
        {
            return false;
        }

        FollowTarget ft = Camera.main.gameObject.AddComponent<FollowTarget>();
        ft.target = followTarget.transform;

        GameObject boundMin = new GameObject("CameraMin");
        boundMin.transform.position = cameraMin;

        GameObject boundMax = new GameObject("CameraMax");
        boundMax.transform.position = cameraMax;

        ft.cameraMin = boundMin.transform;
        ft.cameraMax = boundMax.transform;

        GameObject background = new GameObject("Background", new System.Type[] { typeof(SpriteRenderer), typeof(BackgroundScaler) });
        background.transform.parent = Camera.main.transform;
        background.transform.localScale = backgroundScale;
        background.transform.localPosition = backgroundPosition;

        SpriteRenderer backgroundRenderer = background.GetComponent<SpriteRenderer>();
        // An order of -1 draws the background behind sprites left at the default order 0 in the
        // same layer.
        backgroundRenderer.sortingOrder = -1;
        backgroundRenderer.sprite = backgroundSprite;
		// A zero alpha is read as "no color recorded", so the renderer keeps its default color.
		if (backgroundColor.a != 0)
		{
			backgroundRenderer.color = backgroundColor;
		}

        Camera.main.orthographicSize = defaultSize;
        CameraSize camSize = Camera.main.GetComponent<CameraSize>();
        camSize.h1536p = h1536p;
        camSize.h1080p = h1080p;
        camSize.h750p = h750p;
        camSize.h720p = h720p;
        camSize.h640p = h640p;

        camSize.UpdateCameraSize();

        // A bottom-edge pivot is placed at the bottom of the view using the size just applied:
        // with an orthographic size of 4, the background sits at local y -4.
        if (backgroundRenderer.sprite.pivot.y == 0)
            background.transform.localPosition = new Vector3(backgroundPosition.x, -Camera.main.orthographicSize, backgroundPosition.z);
        return true;
    }
}
