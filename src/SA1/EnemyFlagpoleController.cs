/*
 * Enemy that stays idle until the player enters its trigger, which kills the player and activates
 * it. Once active it walks at speed in direction under gravity through Controller2D. It turns
 * around when the controller reports a Block hit with a sideways normal.
 */
using UnityEngine;

namespace SA1
{
    public class EnemyFlagpoleController : MonoBehaviour
    {

        public bool active;
        private Controller2D controller;
        public float speed = 1f;
        public float gravity = -15f;
        public int direction = -1;
        Vector2 velocity = new Vector2();

        // Use this for initialization
        void Start()
        {
            controller = GetComponent<Controller2D>();
            controller.onControllerCollidedEvent += OnControllerCollision;
        }

        // Update is called once per frame
        void Update()
        {
            if (!active)
            {
                return;
            }

            // Gravity builds while airborne and is zeroed when the last move ended grounded, so it
            // does not accumulate on the floor.
            velocity.y += Time.deltaTime * gravity;
            velocity.x = speed * direction;
            if (controller.collisions.below)
            {
                velocity.y = 0;
            }
            controller.Move(velocity * Time.deltaTime, false);
        }

        public void OnControllerCollision(RaycastHit2D hit)
        {
            if (hit.collider.CompareTag("Block"))
            {
                // A nonzero normal x marks a wall; flat floor hits have a vertical normal and do
                // not turn the enemy.
                if (hit.normal.x != 0)
                {
                    direction = -direction;
                }
            }
        }

        public void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.CompareTag("Player"))
            {
                active = true;
                Player player = collision.GetComponent<Player>();
                player.Die();
            }
        }
    }
}
