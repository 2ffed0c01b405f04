/*
 * Spawns a SpikeGoomba prefab at a position taken from the first two trigger arguments, with an
 * optional vertical velocity, and slows its walking speed to 0.7.
 */
using UnityEngine;
using System;

namespace SA1
{
    public class MakeBombJump : TriggeredScript
    {
        // Use this for initialization
        void Start()
        {
            float x = 0;
            float y = 0;
            float velocityY = 0;
            // Needs at least two arguments. x is divided by 50 and shifted half a unit, so "100"
            // gives 2.5.
            x = (float)Convert.ToDouble(argumentValues[0]) / 50f + 0.5f;
            // Int16 divided by int is integer division, so "120" gives y = 2, not 2.4.
            y = Convert.ToInt16(argumentValues[1]) / 50;
            // The third argument is never read, and the fourth is used without scaling.
            if (argumentValues.Count > 3)
            {
                velocityY = Convert.ToInt16(argumentValues[3]);
            }

            GameObject obj = Instantiate(
                      Resources.Load("Prefabs/SpikeGoomba", typeof(GameObject)),
                      new Vector3(x, y, 1),
                      Quaternion.identity) as GameObject;
            obj.GetComponent<SpikeGoombaController>().velocity.y = velocityY;
            obj.GetComponent<SpikeGoombaController>().speed = 0.7f;
        }

        public override bool CanRunMultipleTimes()
        {
            return true;
        }
    }
}
