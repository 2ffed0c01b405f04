/*
 * Block that opens a dialog box by growing its height, shows a message, then shrinks the box again
 * while game time is paused. ShowDialogBox starts the coroutine only when none is running. The
 * coroutine clears the showing flag and restores the saved time scale when it ends. ShowSpikes
 * separately swaps the block's own sprite.
 */
using UnityEngine;
using System.Collections;

namespace SA1
{
    public class DialogBlockController : MonoBehaviour
    {

        public SpriteRenderer dialogBox;

        public SpriteRenderer msg;

        public float startHeight;

        public float endHeight;

        public float animationDuration;

        public float showDuration;

        public bool spiked;

        public Sprite spikedSprite;

        private bool showing;

        private SpriteRenderer render;

        // Use this for initialization
        void Start()
        {
            render = GetComponent<SpriteRenderer>();
        }

        private IEnumerator AnimateDialogBox()
        {
            float oldTimeScale = Time.timeScale;
            // Game time is frozen for the whole sequence, so the animation advances by unscaled
            // delta time and waits in real time.
            Time.timeScale = 0;

            float dt = 0;

            while (dt / animationDuration <= 1)
            {
                float height = Mathf.Lerp(startHeight, endHeight, Mathf.Min(dt / animationDuration, 1));
                dialogBox.size = new Vector2(dialogBox.size.x, height);
                dt += Time.unscaledDeltaTime;
                yield return null;
            }

            msg.enabled = true;

            yield return new WaitForSecondsRealtime(showDuration);

            msg.enabled = false;

            dt = 0;

            while (dt / animationDuration <= 1)
            {
                float height = Mathf.Lerp(endHeight, startHeight, Mathf.Min(dt / animationDuration, 1));
                dialogBox.size = new Vector2(dialogBox.size.x, height);
                dt += Time.unscaledDeltaTime;
                yield return null;
            }

            showing = false;
            dialogBox.enabled = false;

            Time.timeScale = oldTimeScale;

            yield return null;
        }

        public void ShowSpikes()
        {
            render.sprite = spikedSprite;
        }

        public void ShowDialogBox(bool show)
        {
            // Calls made while a sequence is running are ignored until the coroutine clears
            // showing.
            if (!showing)
            {
                showing = true;
                dialogBox.enabled = true;
                StartCoroutine("AnimateDialogBox");
            }
        }
    }
}
