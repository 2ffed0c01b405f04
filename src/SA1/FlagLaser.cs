/*
 * Moves at a fixed velocity and destroys itself once ttl seconds have run out.
 */
using UnityEngine;

namespace SA1
{
    public class FlagLaser : MonoBehaviour
    {
        public Vector2 velocity = new Vector2();

        public float ttl = 5f;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            float deltaVelocityY = velocity.y * Time.deltaTime;
            float deltaVelocityX = velocity.x * Time.deltaTime;

            // Translate works in local space, so a rotated laser travels along its own axes.
            transform.Translate(new Vector3(deltaVelocityX, deltaVelocityY, 0));

            ttl -= Time.deltaTime;
            if (ttl < 0)
            {
                Destroy(gameObject);
            }
        }
    }
}
