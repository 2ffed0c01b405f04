/*
 * A question-mark pickup that, on player contact, sets the linked spawner's spawnT to 0.2 and
 * destroys itself.
 */
using UnityEngine;

namespace SA1
{
    public class GreenQuestionmark1Controller : GreenQuestionmarkController
    {
        public SpawnOrangeCircles spawner;

        public override bool CollisionWithPlayerPrestep(Player p)
        {
            spawner.spawnT = 0.2f;
            Destroy(gameObject);

            return false;
        }

    }
}
