/*
 * Places and rotates a spike from level data. Once falling is set, the spike drops with steadily
 * growing speed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace SA1
{
    public class SpikesController : MonoBehaviour, IDeserializable
    {
        public float angle;
        /// <summary>
        /// Set from outside; nothing in this class turns it on.
        /// </summary>
        public bool falling;

        float velocity_y;
        Vector3 velocity = new Vector3();
        float gravity = -15;

        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
            if (falling)
            {
                // velocity_y accumulates gravity, and each frame moves by velocity_y * deltaTime.
                // Translate applies the move along the spike's own rotated axes, so a rotated
                // spike falls along its tilt.
                velocity_y += gravity * Time.deltaTime;
                velocity.y = velocity_y * Time.deltaTime;
                transform.Translate(velocity);
            }
        }

        /// <summary>
        /// Entry 2 holds x and y at items 1 and 2, each divided by 50.
        /// </summary>
        public void Deserialize(List<object> serializedData)
        {
            List<object> spawnPoint = serializedData[2] as List<object>;
            int x = Convert.ToInt32(spawnPoint[1]);
            int y = Convert.ToInt32(spawnPoint[2]);
            transform.position = new Vector3(x / 50f, y / 50f, 0);

            // Entry 4 holds the angle in degrees around z at item 1.
            List<object> angleData = serializedData[4] as List<object>;
            angle = (float)Convert.ToDouble(angleData[1]);
            transform.rotation = Quaternion.Euler(0, 0, angle);
        }
    }
}
