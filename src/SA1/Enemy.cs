/*
 * Base for enemies; its player collision hook does nothing unless overridden.
 */
using UnityEngine;

namespace SA1
{
    public class Enemy : MonoBehaviour
    {
        public virtual void CollisionWithPlayer(Player player, RaycastHit2D hit)
        {
        }
    }
}
