/*
 * A pickup that falls until a downward ray finds ground; when the player touches it, it reveals
 * its stars, lowers an optional brick and removes itself.
 */
using UnityEngine;

namespace SA1
{
    public class GreenQuestionMark2Controller : GreenQuestionmarkController
    {
        public StarController[] stars;
        public Transform brick;

        public LayerMask collisionMask;
        private Vector2 velocity;

        private Vector2 rayOrigin;
        private float rayLength;

        public void Start()
        {
            // The ray reaches 0.02 past the bottom of the circle; for example, radius 0.5 gives
            // 0.52, so ground directly below counts as support.
            rayLength = GetComponent<CircleCollider2D>().radius + 0.02f;
        }

        public void Update()
        {
            rayOrigin = transform.position;
            RaycastHit2D hit = Physics2D.Raycast(rayOrigin, Vector2.down, rayLength, collisionMask);

            Debug.DrawRay(rayOrigin, Vector2.down * rayLength, Color.red);

            // Not falling
            if (hit)
            {
                // Speed resets while supported, so each new fall starts from rest.
                velocity.y = 0;
            }
            else
            {
                velocity.y += -10f * Time.deltaTime;
                transform.Translate(new Vector3(0, velocity.y * Time.deltaTime, 0));

                // Fall thru
                if (transform.position.y < -1f)
                {
                    Destroy(gameObject);
                }

            }
        }

        public override bool CollisionWithPlayerPrestep(Player p)
        {
            foreach (StarController sc in stars)
            {
                sc.gameObject.SetActive(true);
            }

            // move brick down
            if (brick)
            {
                brick.position = new Vector3(brick.position.x, brick.position.y - 1.2f, brick.position.z);
            }

            // Returning false after destroying itself stops the player's collision processing for
            // this frame, as the base class describes.
            Destroy(gameObject);

            return false;
        }
    }
}
