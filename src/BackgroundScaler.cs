/*
 * On its first frame, widens the sprite so its half-width in world units covers the orthographic
 * camera's half-width, optionally drops it to the camera's bottom edge, then removes itself so
 * this runs once.
 */
using UnityEngine;

public class BackgroundScaler : MonoBehaviour
{
    public bool anchorToBottom;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        Camera cam = Camera.main;
        Sprite sprite = GetComponent<SpriteRenderer>().sprite;
        float bgWidth = sprite.rect.width;
        bgWidth /= sprite.pixelsPerUnit;
        bgWidth /= 2f;
        float camWidth = cam.orthographicSize * cam.aspect;
        // For example, a 1024 px sprite at 100 pixels per unit gives a half-width of 5.12, and a
        // camera of size 5 at 16:9 gives 8.89, so scaleX is about 1.74.
        float scaleX = camWidth / bgWidth;
        float currentScaleX = transform.localScale.x;
        // Max keeps an existing larger scale, so the sprite only grows.
        transform.localScale = new Vector3(Mathf.Max(currentScaleX, scaleX), transform.localScale.y, transform.localScale.z);
        if (anchorToBottom){
            transform.localPosition = new Vector3(transform.localPosition.x, -cam.orthographicSize, transform.localPosition.z);
        }
        Destroy(this);
    }
}
