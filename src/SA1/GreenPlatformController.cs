/*
 * Pushes the player back by setting their horizontal speed to pushBackVelocity when they touch the
 * platform.
 */
using UnityEngine;

namespace SA1
{
    public class GreenPlatformController : MonoBehaviour
    {
        public float pushBackVelocity;

        public void OnCollisionWithPlayer(Player p)
        {
            p.SetHorizontalVelocity(pushBackVelocity, false);
        }
    }
}
