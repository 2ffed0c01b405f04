/*
 * Coin that plays its sound, destroys itself and returns false when the player pre-collision call
 * reaches it.
 */
using UnityEngine;

namespace SA1
{
    public class FloatingCointController : MonoBehaviour
    {
        public AudioClip coinCollectSFX;
        public bool CollisionWithPlayerPreStep(Player p)
        {
            SFXPlayer.Play(coinCollectSFX);
            Destroy(gameObject);
            return false;
        }
    }
}
