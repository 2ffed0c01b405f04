/*
 * Drives a camera that follows a target horizontally between two marker transforms and never
 * scrolls back left. LateUpdate first eases currentOffset toward horizontalOffset at
 * cameraPanSpeed per second. It then clamps the target's x plus that offset between the
 * furthest-left x still allowed and the right boundary. Start places the two edge colliders just
 * outside the view and derives the boundaries from the markers; SetCameraPosition only chooses the
 * pan target.
 */
using UnityEngine;

public class FollowTarget : MonoBehaviour {

    public int paralaxFactor = 3;

    public Transform target;

    public Transform cameraMin;
    public Transform cameraMax;

    public float cameraPanSpeed = 5;

    public Collider2D LeftCollider;

    public Collider2D RightCollider;

    public float horizontalOffset = 0;
    public float currentOffset = 0;

    public bool scrollVertically;

    /// <summary>
    /// With vertical scrolling off the camera y stays at orthographicSize, so the bottom of the
    /// view sits at world y 0.
    /// </summary>
    private float bottomMin;
    private float minCameraX;

    private Camera mainCamera;
    private float leftBoundary;
    private float rightBoundary;

	// Use this for initialization
	void Start () {
            mainCamera = Camera.main;
            bottomMin = mainCamera.orthographicSize;

            float width = mainCamera.orthographicSize * mainCamera.aspect;

            if (LeftCollider != null && RightCollider != null)
            {
                // Each collider's centre is put half its own width beyond the half-view width, so
                // its inner edge lines up with the screen edge.
                LeftCollider.offset = new Vector2(-width - LeftCollider.bounds.size.x / 2, LeftCollider.offset.y);

                RightCollider.offset = new Vector2(width + RightCollider.bounds.size.x / 2, RightCollider.offset.y);
            }
            else
            {
                Debug.LogWarning("Colliders not set on camera. OK for replay scene but not otherwise");
            }

            ComputeBoundaries();

	}

    public void ComputeBoundaries()
    {
        if (mainCamera == null)
            return;

        float width = mainCamera.orthographicSize * mainCamera.aspect;

        // Camera centres are kept half a view width inside the markers so the view never shows
        // past them.
        leftBoundary = cameraMin.position.x + width;
        rightBoundary = cameraMax.position.x - width;
        // Resetting minCameraX lets the camera move left again after the boundaries are
        // recomputed.
        minCameraX = leftBoundary;
    }

    // Late Update
    void LateUpdate()
    {
        if (horizontalOffset != currentOffset) 
        {
            if (currentOffset < horizontalOffset)
            {
                currentOffset += cameraPanSpeed * Time.deltaTime;
                if (currentOffset > horizontalOffset)
                {
                    currentOffset = horizontalOffset;
                }
            }

            if (currentOffset > horizontalOffset)
            {
                currentOffset -= cameraPanSpeed * Time.deltaTime;
                if (currentOffset < horizontalOffset)
                {
                    currentOffset = horizontalOffset;
                }
            }
        }


        if (target)
        {
            float x = Mathf.Max(minCameraX, target.position.x + currentOffset);
            x = Mathf.Min(x, rightBoundary);
            transform.position = new Vector3(x , scrollVertically ? target.transform.position.y : bottomMin, transform.position.z);

            // minCameraX ratchets up to the last position, so the camera can follow right but not
            // back left.
            minCameraX = transform.position.x;
        }
    }

    public void SetCameraPosition(CameraPosition position)
    {
        if (position == CameraPosition.Centered)
        {
            horizontalOffset = 0;
        }
        else if (position == CameraPosition.Left)
        {
            // A positive offset shifts the view right by a quarter of its width, leaving the
            // target in the left half of the screen.
            horizontalOffset = Camera.main.orthographicSize * Camera.main.aspect / 2;
        }
        else if (position == CameraPosition.Right)
        {
            horizontalOffset = -Camera.main.orthographicSize * Camera.main.aspect / 2;
        }
    }
}
