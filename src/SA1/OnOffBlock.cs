using UnityEngine;

namespace SA1
{
    /// <summary>
    /// A block (tag "OnOffBox") that the player switches on or off by hitting it from below. While
    /// on it is solid; while off the player passes through it, except from below, where it can be
    /// hit back on.
    /// </summary>
    public class OnOffBlock : MonoBehaviour
    {
        public bool on = true;
        public Sprite onSprite;
        public Sprite offSprite;

        // Each ray that hits the block asks; one switch per frame.
        bool switchedThisFrame;

        void Start()
        {
            ShowState();
        }

        void LateUpdate()
        {
            switchedThisFrame = false;
        }

        /// <summary>
        /// Called by Player before a hit is resolved; true makes the block solid for that hit.
        /// </summary>
        public bool HitByPlayerPreStep(RaycastHit2D hit)
        {
            if (hit.normal.y < 0)
            {
                if (!switchedThisFrame)
                {
                    switchedThisFrame = true;
                    on = !on;
                    ShowState();
                }
                return true;
            }
            return on;
        }

        void ShowState()
        {
            GetComponent<SpriteRenderer>().sprite = on ? onSprite : offSprite;
        }
    }
}
