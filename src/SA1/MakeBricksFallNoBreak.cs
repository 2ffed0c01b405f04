/*
 * Makes the trigger's bricks fall without breaking on landing, by setting
 * dontBreakWhenHittingGround before calling MakeFall on each non-null brick.
 */
using UnityEngine;

namespace SA1
{
    public class MakeBricksFallNoBreak : TriggeredScript
    {
        // Use this for initialization
        void Start()
        {
            Debug.Log("Raining bricks.");
            bool hasSpecificOne = false;
            GameObject specificBrick = null;
            // The first argument, if present, is an index into entities. An index outside the list
            // throws.
            if (argumentValues.Count > 0)
            {
                specificBrick = entities[System.Convert.ToInt16(argumentValues[0])];
                hasSpecificOne = true;
            }

            // When the indexed entry still exists the method returns and no brick falls. The loop
            // runs only with no argument, or when that entry was destroyed.
            if (hasSpecificOne && specificBrick != null)
            {
                return;
            }

            foreach (GameObject brickEntity in entities)
            {
                if (brickEntity == null)
                    continue;

                BrickController brick = brickEntity.GetComponent<BrickController>();
                brick.dontBreakWhenHittingGround = true;
                brick.MakeFall();
            }
        }

        public override bool CanRunMultipleTimes()
        {
            return true;
        }
    }
}
