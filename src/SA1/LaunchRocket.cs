/*
 * Spawns a Rocket prefab at a position and with a velocity read from up to four trigger arguments,
 * then destroys its own helper object.
 */
using UnityEngine;
using System;

namespace SA1
{
    public class LaunchRocket : TriggeredScript
    {
        public AudioClip rocketLaunchSound;

        // Use this for initialization
        void Start()
        {
            Debug.Log("Launch Rocket");
            float x = 0;
            float y = 0;
            float velocityX = 0;
            float velocityY = 0;

            // Arguments are x, y, velocity x and velocity y, in that order. Any missing one stays
            // 0, and each present one must parse as an integer.
            if (argumentValues.Count > 0)
            {
                x = Convert.ToInt32(argumentValues[0]);
            }

            if (argumentValues.Count > 1)
            {
                y = Convert.ToInt32(argumentValues[1]);
            }

            if (argumentValues.Count > 2)
            {
                velocityX = Convert.ToInt32(argumentValues[2]);
            }

            if (argumentValues.Count > 3)
            {
                velocityY = Convert.ToInt32(argumentValues[3]);
            }

            // Each value is divided by 50, so an argument of "250" places the rocket at 5 and
            // "-100" gives a velocity of -2.
            x = x / 50;
            y = y / 50;
            velocityX = velocityX / 50;
            velocityY = velocityY / 50;

            GameObject obj = Instantiate(
                      Resources.Load("Prefabs/Rocket", typeof(GameObject)),
                      new Vector3(x, y, 0),
                      Quaternion.identity) as GameObject;
            RocketController rocket = obj.GetComponent<RocketController>();
            rocket.velocity = new Vector2(velocityX, velocityY);

            Destroy(gameObject);
        }

        /// <summary>
        /// A second pull of the same trigger does not launch another rocket.
        /// </summary>
        public override bool CanRunMultipleTimes()
        {
            return false;
        }
    }
}
