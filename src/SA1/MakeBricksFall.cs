/*
 * Makes every brick in the trigger's entity list fall through its BrickController. It can fire on
 * every pull.
 */
using UnityEngine;

namespace SA1
{
    public class MakeBricksFall : TriggeredScript
    {
        // Use this for initialization
        void Start()
        {
            Debug.Log("Raining bricks.");

            foreach (GameObject brickEntity in entities)
            {
                // Destroyed bricks compare equal to null in Unity, so they are skipped.
                if (brickEntity == null)
                    continue;

                BrickController brick = brickEntity.GetComponent<BrickController>();
                brick.MakeFall();
            }
        }

        public override bool CanRunMultipleTimes()
        {
            return true;
        }
    }
}
