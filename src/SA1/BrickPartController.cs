using UnityEngine;

namespace SA1
{
    /// <summary>
    /// A fragment thrown by a breaking brick, block or ground tile ("Prefabs/BrickPart"). It flies
    /// under gravity from the velocity its spawner gives it and leaves once below the camera's view:
    /// back to BrickPartPool when it came from there, else destroyed.
    /// </summary>
    public class BrickPartController : MonoBehaviour
    {
        public Vector2 velocity;
        public int tileset = 1;

        // Any tileset other than 1 uses tile2, as in GroundTileController.
        public Sprite tile;
        public Sprite tile2;

        public float gravity = -15f;

        // Set by BrickPartPool; not public, so Instantiate does not copy it to a clone.
        internal bool pooled;

        void Update()
        {
            // The spawner sets tileset after handing the part out, so the sprite is picked here.
            GetComponent<SpriteRenderer>().sprite = (tileset == 1) ? tile : tile2;

            velocity.y += gravity * Time.deltaTime;
            transform.position += (Vector3)(velocity * Time.deltaTime);

            // One unit of margin so the whole sprite is out of sight.
            if (transform.position.y < Camera.main.transform.position.y - Camera.main.orthographicSize - 1f)
            {
                Leave();
            }
        }

        void Leave()
        {
            if (pooled)
            {
                gameObject.SetActive(false);
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }
}
