using UnityEngine;

namespace SA1
{
    /// <summary>
    /// A solid block (tag "NoteBlock") that bounces the player who lands on it, with a note.
    /// </summary>
    public class NoteBlockController : MonoBehaviour
    {
        public AudioClip noteSFX;
        public float bounceVelocity = 10f;

        // Each ray that hits the block reports it; one bounce per frame is enough.
        bool bouncedThisFrame;

        void LateUpdate()
        {
            bouncedThisFrame = false;
        }

        /// <summary>
        /// Called by Player for each hit on the block. Only a landing bounces: the player's feet
        /// are at the block's top.
        /// </summary>
        public void CollisionWithPlayer(Player p)
        {
            Bounds feet = p.GetComponent<Collider2D>().bounds;
            Bounds block = GetComponent<Collider2D>().bounds;
            if (bouncedThisFrame || feet.min.y < block.max.y - 0.1f)
            {
                return;
            }

            bouncedThisFrame = true;
            SFXPlayer.Play(noteSFX, 1);
            p.SetVerticalVelocity(bounceVelocity);
            // Keeps the player's ground check after the move from zeroing the bounce.
            p.notGroundedThisFrame = true;
        }
    }
}
