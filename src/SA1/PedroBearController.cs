using UnityEngine;

namespace SA1
{
    /// <summary>
    /// The bear that MakePedroBearJump and PedroBearJump throw into the level ("Prefabs/Pedro_Bear"):
    /// it leaves with the upward velocity they give it, walks at speed in direction, falls under
    /// gravity through its Controller2D, turns at walls and kills the player it touches.
    /// </summary>
    public class PedroBearController : Enemy
    {
        public Vector2 velocity;
        public float speed = 1f;
        public int direction = -1;
        public float gravity = -30f;

        Controller2D controller;

        void Start()
        {
            controller = GetComponent<Controller2D>();
            controller.onControllerCollidedEvent += OnControllerCollision;
            // The spawner may have set a direction to the right.
            FlipX(direction > 0);
        }

        void Update()
        {
            // Falling below y = -1 counts as leaving the level.
            if (transform.position.y < -1)
            {
                Destroy(gameObject);
                return;
            }

            velocity.x = speed * direction;
            velocity.y += gravity * Time.deltaTime;
            controller.Move(velocity * Time.deltaTime, false);

            // Landing or bumping a ceiling ends the vertical motion.
            if (controller.collisions.below || controller.collisions.above)
            {
                velocity.y = 0;
            }
        }

        public override void CollisionWithPlayer(Player player, RaycastHit2D hit)
        {
            player.Die();
        }

        void OnControllerCollision(RaycastHit2D hit)
        {
            if (hit.collider.CompareTag("Player"))
            {
                hit.collider.GetComponent<Player>().Die();
            }
            else if (hit.normal.y == 0)
            {
                // A wall: walk away from it.
                direction = hit.normal.x < 0 ? -1 : 1;
                FlipX(direction > 0);
            }
        }

        /// <summary>
        /// The sprite faces left; walking right flips it with a negative x scale.
        /// </summary>
        void FlipX(bool flip)
        {
            if (flip == (transform.localScale.x > 0))
            {
                transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
            }
        }
    }
}
