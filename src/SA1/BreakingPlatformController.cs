using UnityEngine;

namespace SA1
{
    /// <summary>
    /// A platform (tag "BreakingPlatform") that breaks breakDelay seconds after the player lands on
    /// it, letting the player fall, and comes back after respawnDelay seconds (never when 0). Like
    /// other platforms it can be jumped through from below.
    /// </summary>
    public class BreakingPlatformController : MonoBehaviour
    {
        public float breakDelay = 0.5f;
        public float respawnDelay = 3f;

        bool breaking;
        bool broken;

        /// <summary>
        /// Called by Player before a hit is resolved; true makes the platform solid for that hit.
        /// </summary>
        public bool CollisionWithPlayerPreStep(Player p, RaycastHit2D hit)
        {
            if (broken || hit.normal.y < 0)
            {
                return false;
            }

            if (hit.normal.y > 0 && !breaking)
            {
                breaking = true;
                Invoke("Break", breakDelay);
            }
            return true;
        }

        void Break()
        {
            broken = true;
            GetComponent<SpriteRenderer>().enabled = false;
            if (respawnDelay > 0)
            {
                Invoke("Respawn", respawnDelay);
            }
        }

        void Respawn()
        {
            broken = false;
            breaking = false;
            GetComponent<SpriteRenderer>().enabled = true;
        }
    }
}
