using UnityEngine;

namespace SA1
{
    /// <summary>
    /// A pipe the player can enter. Its trigger tells the player which pipe it is in: a vertical
    /// pipe entered from below takes the player up (canGoUpPipe), any other is gone down or into
    /// (canGoDownPipe). Player's pipe coroutines then read where it leads: the next level, an area
    /// switcher, or else a take-off, where the player rides the pipe up behind its rocket trail.
    /// </summary>
    public class PipeController : MonoBehaviour
    {
        public bool verticalPipe = true;
        public GameObject areaSwitcher;
        public bool goesToNextLevel;
        public ParticleSystem rocketTrail;
        public float takeOffAcceleration = 10f;

        bool takingOff;
        float takeOffSpeed;

        void Update()
        {
            if (takingOff)
            {
                takeOffSpeed += takeOffAcceleration * Time.deltaTime;
                transform.position += Vector3.up * (takeOffSpeed * Time.deltaTime);
            }
        }

        /// <summary>
        /// Launches the pipe upward; Player has already parented itself to it and started the
        /// rocket trail.
        /// </summary>
        public void TakeOff()
        {
            takingOff = true;
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            Player player = other.GetComponent<Player>();
            if (player == null)
            {
                return;
            }

            player.pipe = gameObject;
            if (verticalPipe && other.transform.position.y < transform.position.y)
            {
                player.canGoUpPipe = true;
            }
            else
            {
                player.canGoDownPipe = true;
            }
        }

        void OnTriggerExit2D(Collider2D other)
        {
            Player player = other.GetComponent<Player>();
            if (player != null && player.pipe == gameObject)
            {
                player.pipe = null;
                player.canGoDownPipe = false;
                player.canGoUpPipe = false;
            }
        }
    }
}
