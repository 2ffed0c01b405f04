/*
 * Projectile launched upward at Speed from its start point that falls under gravity and is
 * relaunched from there every interval seconds. As the Controller2D's director, CollisionPreStep
 * kills a player it touches and rejects every hit, so no hit clips the ball's move. The sprite is
 * flipped vertically while falling.
 */
using UnityEngine;

namespace SA1
{
    public class FireBall : MonoBehaviour, ICollisionDirector
    {

        public float Speed = 10f;
        public float gravity = -15f;

        Vector2 velocity = new Vector2();
        Vector3 startPos;
        Controller2D controller;
        float delta;
        public float interval = 2f;

        Vector3 normalScale;
        Vector3 flippedScale;

        // Use this for initialization
        void Start()
        {
            startPos = transform.position;
            velocity.y = Speed;

            controller = GetComponent<Controller2D>();

            normalScale = new Vector3(1, 1, 1);
            flippedScale = new Vector3(1, -1, 1);
            delta = interval;
        }

        // Update is called once per frame
        void Update()
        {

            // delta starts at interval, so the first relaunch comes after interval seconds.
            if (delta <= 0)
            {
                delta = interval;

                transform.position = startPos;
                velocity.y = Speed;
            }

            velocity.y += Time.deltaTime * gravity;
            controller.Move(velocity * Time.deltaTime, false);

            if (velocity.y > 0)
            {
                transform.localScale = normalScale;
            }
            else
            {
                transform.localScale = flippedScale;
            }

            delta -= Time.deltaTime;
        }

        public bool CollisionPreStep(RaycastHit2D hit)
        {
            if (hit.collider.CompareTag("Player"))
            {
                hit.collider.GetComponent<Player>().Die();
            }
            // Returning false for every hit means the controller never clips this move.
            return false;
        }
    }
}
