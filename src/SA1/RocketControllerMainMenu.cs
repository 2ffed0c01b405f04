/*
 * Menu version of the rocket flight. It plays its launch sound at volume 0.2 and travels along its
 * local up axis, rotated to match the velocity direction. It sets the trail's emission to six
 * times its speed and destroys itself once ttl seconds have passed, with no collision handling.
 */
using UnityEngine;

namespace SA1
{
    public class RocketControllerMainMenu : MonoBehaviour
    {
        public Vector2 velocity;
        public ParticleSystem rocketTrail;
        public float ttl = 15f;
        public AudioClip launchSound;

        // Use this for initialization
        void Start()
        {
            SFXPlayer.Play(launchSound, 0.2f);
        }

        // Update is called once per frame
        void Update()
        {
            // The sign of the velocity picks only the direction and the magnitude sets the speed,
            // so (0, -4) rotates the rocket to 180 degrees and moves it down 4 units per second.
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
                e.rateOverTime = Mathf.Abs(velocity.x)*6f;
                if(velocity.x > 0)
                {
                    transform.rotation = Quaternion.Euler(new Vector3(0,0,-90));
                    // Check if it is facing the right direction
                    if(transform.localScale.x > 0)
                    {
                        // Moving right also mirrors the sprite by negating the x scale, but only
                        // while that scale is still positive.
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
    }
}
