using UnityEngine;

namespace SA1
{
    /// <summary>
    /// A circle that SpawnOrangeCircles launches ("Prefabs/Orange_Circle"): it flies under gravity
    /// from the velocity the spawner gives it, kills the player it touches (a trigger collider), and
    /// leaves once it falls below the camera's view.
    /// </summary>
    public class OrangeCircleController : MonoBehaviour
    {
        public Vector2 velocity;
        public float gravity = -15f;

        void Update()
        {
            velocity.y += gravity * Time.deltaTime;
            transform.position += (Vector3)(velocity * Time.deltaTime);

            // The spawner may sit below the view, so only a falling circle leaves.
            if (velocity.y < 0 && transform.position.y < Camera.main.transform.position.y - Camera.main.orthographicSize - 1f)
            {
                Destroy(gameObject);
            }
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            if (other.CompareTag("Player"))
            {
                other.GetComponent<Player>().Die();
            }
        }
    }
}
