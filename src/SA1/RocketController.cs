/*
 * Moves a rocket along its local up axis and turns the transform so that this axis matches the
 * direction of its velocity. It scales the trail's emission with speed, destroys the rocket when
 * ttl runs out, and explodes any Brick-tagged object it passes through.
 */
using UnityEngine;

namespace SA1
{
    public class RocketController : MonoBehaviour
    {
        public Vector2 velocity;
        public ParticleSystem rocketTrail;
        public float ttl = 15f;
        public AudioClip launchSound;

        // Use this for initialization
        void Start()
        {
            SFXPlayer.Play(launchSound, 0.5f);
        }

        // Update is called once per frame
        void Update()
        {
            // Vertical velocity takes priority: x is used only when y is exactly zero, and upward
            // motion keeps whatever rotation the transform already has.
            if(Mathf.Abs(velocity.y) > 0)
            {
                float distance = Mathf.Abs(velocity.y) * Time.deltaTime;
                transform.Translate(new Vector3(0, distance, 0));
                var e = rocketTrail.emission;
                e.rateOverTime = Mathf.Abs(velocity.y)*6f;
                if(velocity.y < 0)
                {
                    transform.rotation = Quaternion.Euler(new Vector3(0,0,180));
                }
            }
            else
            {
                float distance = Mathf.Abs(velocity.x) * Time.deltaTime;
                transform.Translate(new Vector3(0, distance, 0));
                var e = rocketTrail.emission;
                // Emission is six particles per unit of speed; for example, a speed of 5 gives 30
                // particles per second.
                e.rateOverTime = Mathf.Abs(velocity.x)*6f;
                if(velocity.x > 0)
                {
                    // Rotating -90 degrees about z turns local up toward +x, so Translate along
                    // local y moves the rocket right; a rotation of 90 moves it left.
                    transform.rotation = Quaternion.Euler(new Vector3(0,0,-90));
                    // Check if it is facing the right direction
                    if(transform.localScale.x > 0)
                    {
                        transform.localScale= new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
                    }
                }
                else
                {
                    transform.rotation = Quaternion.Euler(new Vector3(0,0,90));
                }

            }
            ttl -= Time.deltaTime;
            if(ttl < 0)
            {
                Destroy(gameObject);
            }
        }

        private void OnTriggerEnter2D(Collider2D other) {
            if(other.CompareTag("Brick"))
            {
                other.GetComponent<BrickController>().Explode();
            }
        }
    }
}
