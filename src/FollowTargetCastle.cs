/*
 * Follows a target horizontally with the same eased offset as a simple follow camera, without
 * bounds, and rearranges a parallax background every frame. A backdrop is pinned to the camera.
 * Tiles a and b drift at (paralaxFactor - 1)/paralaxFactor of the camera speed and wrap every
 * paralaxFactor times their combined width. Tiles c and d are chained to the left of a and the
 * right of b.
 */
using UnityEngine;

public class FollowTargetCastle : MonoBehaviour {

    public int paralaxFactor = 3;

    public Transform target;

    public GameObject background_1;
    public GameObject paralax_a;
    public GameObject paralax_b;

    public GameObject paralax_c;
    public GameObject paralax_d;

    public float cameraPanSpeed = 5;

    public float horizontalOffset = 0;
    public float currentOffset = 0;

    private float bottomMin;

	// Use this for initialization
	void Start () {
            // Fixes the camera's y so the bottom of the view sits at world y 0.
            bottomMin = Camera.main.orthographicSize;
	}
	
	// Update is called once per frame
	void Update () {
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
                transform.position = new Vector3(target.position.x + currentOffset, bottomMin, transform.position.z);
            }

            // Parallax is arranged only when a backdrop is assigned; all four tile fields are then
            // used without checks.
            if (background_1 != null)
            {
                Camera mainCamera = Camera.main;

                // set back color constant
                background_1.transform.position = new Vector3(mainCamera.transform.position.x, mainCamera.orthographicSize, background_1.transform.position.z);

                // Tile widths in world units: sprite width times the x scale.
                float a_size = paralax_a.GetComponent<SpriteRenderer>().sprite.bounds.size.x * paralax_a.transform.localScale.x;
                float b_size = paralax_b.GetComponent<SpriteRenderer>().sprite.bounds.size.x * paralax_b.transform.localScale.x;

                float combined_size = a_size + b_size;

                // Index of the repeat, paralaxFactor combined widths long, that the camera is in;
                // Floor puts negative positions in the repeat to their left.
                int part = (int)Mathf.Floor(mainCamera.transform.position.x / (combined_size * paralaxFactor));

                float part_remainder = mainCamera.transform.position.x - part * (combined_size * paralaxFactor);

                // move a over
                Vector3 vec = new Vector3(part * (combined_size * paralaxFactor) + (paralaxFactor - 1) * part_remainder / paralaxFactor, paralax_a.transform.position.y, paralax_a.transform.position.z);
                // Within a repeat, tile a moves (paralaxFactor - 1)/paralaxFactor as fast as the
                // camera. With factor 3 and a combined width of 10, camera x 45 gives part 1,
                // remainder 15, and a at 30 + 2*15/3 = 40. Crossing into the next repeat moves a
                // back by exactly one combined width.
                paralax_a.transform.position = vec;

                // b, c and d are laid edge to edge off a and b, overlapping by 0.01 so no gap
                // shows between tiles.
                vec = new Vector3(paralax_a.transform.position.x + a_size - 0.01f, paralax_b.transform.position.y, paralax_b.transform.position.z);
                paralax_b.transform.position = vec;
                vec = new Vector3(paralax_a.transform.position.x - a_size + 0.01f, paralax_c.transform.position.y, paralax_c.transform.position.z);
                paralax_c.transform.position = vec;
                vec = new Vector3(paralax_b.transform.position.x + b_size - 0.01f, paralax_d.transform.position.y, paralax_d.transform.position.z);
                paralax_d.transform.position = vec;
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
            // Same offsets as the follow camera: Left puts the target a quarter view width left of
            // centre.
            horizontalOffset = Camera.main.orthographicSize * Camera.main.aspect / 2;
        }
        else if (position == CameraPosition.Right)
        {
            horizontalOffset = -Camera.main.orthographicSize * Camera.main.aspect / 2;
        }
    }
}
