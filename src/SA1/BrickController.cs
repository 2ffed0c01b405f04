using System.Collections;
using UnityEngine;

namespace SA1
{
    /// <summary>
    /// A brick, on a collider tagged "Brick". Hit from below it bumps; it breaks into four brick
    /// parts when exploded, broken by a super body or shaken by ShakeAndBreak; MakeFall drops it
    /// under gravity, killing the player it falls on, until it lands on something solid and breaks
    /// there (or stays, with dontBreakWhenHittingGround).
    /// </summary>
    public class BrickController : MonoBehaviour, IBreakable
    {
        public AudioClip breakSound;

        // Player explodes such a brick instead of stopping against it.
        public bool breaksOnTouch;
        // Set by MakeBricksFallNoBreak before MakeFall.
        public bool dontBreakWhenHittingGround;

        public float gravity = -10f;

        private bool falling;
        private bool exploded;
        private bool bumping;
        private float velocityY;
        private Collider2D brickCollider;

        void Awake()
        {
            brickCollider = GetComponent<Collider2D>();
        }

        /// <summary>
        /// While falling the collider is a trigger, so the player and the ground below tell it
        /// about overlaps (Player.OnTriggerEnter2D calls CollidesWithPlayer).
        /// </summary>
        public void MakeFall()
        {
            if (falling || exploded)
            {
                return;
            }

            falling = true;
            velocityY = 0f;
            brickCollider.isTrigger = true;
        }

        void Update()
        {
            if (!falling)
            {
                return;
            }

            velocityY += gravity * Time.deltaTime;
            transform.position += new Vector3(0f, velocityY * Time.deltaTime, 0f);

            // A brick that falls into a pit is gone once below the camera's view.
            if (brickCollider.bounds.max.y < Camera.main.transform.position.y - Camera.main.orthographicSize)
            {
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// Lands on a solid collider whose top is below this brick's middle, so bricks beside it
        /// and things it only brushes are passed.
        /// </summary>
        void OnTriggerEnter2D(Collider2D other)
        {
            if (!falling || other.isTrigger || other.CompareTag("Player"))
            {
                return;
            }

            Bounds bounds = brickCollider.bounds;
            if (other.bounds.max.y > bounds.center.y)
            {
                return;
            }

            if (!dontBreakWhenHittingGround)
            {
                Explode();
                return;
            }

            // Rests on top of what it hit and is a solid brick again.
            falling = false;
            velocityY = 0f;
            transform.position += new Vector3(0f, other.bounds.max.y - bounds.min.y, 0f);
            brickCollider.isTrigger = false;
        }

        /// <summary>
        /// A hit on the underside (normal pointing down) bumps the brick. A super player never gets
        /// here: Player.SuperCollisionPreStep breaks it through IBreakable instead.
        /// </summary>
        public void HitByPlayer(RaycastHit2D hit)
        {
            if (falling || exploded)
            {
                return;
            }

            if (hit.normal.y < 0 && !bumping)
            {
                StartCoroutine(Bump());
            }
        }

        /// <summary>
        /// The player only overlaps a brick that is a trigger, that is a falling one: it kills the
        /// player. A breaksOnTouch brick breaks instead.
        /// </summary>
        public void CollidesWithPlayer(Collider2D playerCollider)
        {
            if (exploded)
            {
                return;
            }

            if (breaksOnTouch)
            {
                Explode();
            }
            else if (falling)
            {
                playerCollider.GetComponent<Player>().Die();
            }
        }

        /// <summary>
        /// Jitters 0.02 units right then left every 0.03 seconds, times times, then explodes.
        /// </summary>
        public void ShakeAndBreak(int times)
        {
            StartCoroutine(Shake(times));
        }

        IEnumerator Shake(int times)
        {
            for (int i = 0; i < times; i++)
            {
                transform.position += new Vector3(0.02f, 0f, 0f);
                yield return new WaitForSeconds(0.03f);
                transform.position -= new Vector3(0.02f, 0f, 0f);
                yield return new WaitForSeconds(0.03f);
            }
            Explode();
        }

        /// <summary>
        /// Up 0.15 units for 0.1 seconds, then back.
        /// </summary>
        IEnumerator Bump()
        {
            bumping = true;
            transform.position += new Vector3(0f, 0.15f, 0f);
            yield return new WaitForSeconds(0.1f);
            transform.position -= new Vector3(0f, 0.15f, 0f);
            bumping = false;
        }

        /// <summary>
        /// Safe to call more than once in a frame; Destroy takes effect at the end of the frame, so
        /// the position is still good for the parts.
        /// </summary>
        public void Explode()
        {
            if (exploded)
            {
                return;
            }
            exploded = true;

            SFXPlayer.Play(breakSound, 1f);

            AddBrickParts();
            Destroy(gameObject);
        }

        /// <summary>
        /// Four parts from BrickPartPool, as GroundTileController throws them; skipped when the
        /// pool runs out.
        /// </summary>
        void AddBrickParts()
        {
            for (int i = 0; i < 4; i++)
            {
                GameObject brickPart = BrickPartPool.instance.GetInstance();
                if (brickPart == null)
                {
                    continue;
                }
                brickPart.transform.position = transform.position;

                float velocityX = Random.Range(4.5f, 6.5f);
                float velocityY = Random.Range(4.5f, 6.5f);
                float hDir = Mathf.Sign(Random.Range(-1f, 1f));
                BrickPartController part = brickPart.GetComponent<BrickPartController>();
                part.velocity = new Vector2(hDir * velocityX, velocityY);
                part.tileset = UIGameSceneController.instance.tileset;
            }
        }

        public void Break()
        {
            Explode();
        }

        public bool CanBreakBySuper()
        {
            return true;
        }
    }
}
