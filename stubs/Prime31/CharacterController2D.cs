// Stand-in for Prime31's CharacterController2D, written from what PlayerLogic calls (not from the
// original): move() slides the body of a BoxCollider2D through the scene and stops it at the
// colliders that Physics2D rays find, and the trigger messages are passed on as events.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    public class CharacterController2D : MonoBehaviour
    {
        public event Action<RaycastHit2D> onControllerCollidedEvent;
        public event Action<Collider2D> onTriggerEnterEvent;
        public event Action<Collider2D> onTriggerExitEvent;

        /// <summary>Lets the body fall through colliders tagged "OneWayGround" for one move.</summary>
        public bool ignoreOneWayPlatformsThisFrame;
        /// <summary>The last move over its time.</summary>
        public Vector3 velocity;
        public bool isGrounded { get; private set; }

        private const float skinWidth = 0.02f;
        private const int rayCount = 4;
        private BoxCollider2D boxCollider;
        private readonly List<RaycastHit2D> hits = new List<RaycastHit2D>();

        void Awake()
        {
            boxCollider = GetComponent<BoxCollider2D>();
        }

        void OnTriggerEnter2D(Collider2D col)
        {
            if (onTriggerEnterEvent != null) onTriggerEnterEvent(col);
        }

        void OnTriggerExit2D(Collider2D col)
        {
            if (onTriggerExitEvent != null) onTriggerExitEvent(col);
        }

        public void move(Vector3 deltaMovement)
        {
            isGrounded = false;
            hits.Clear();
            // Rays start a skin inside the collider's bounds, spread along the side they leave.
            Vector3 min = boxCollider.bounds.min + new Vector3(skinWidth, skinWidth, 0f);
            Vector3 max = boxCollider.bounds.max - new Vector3(skinWidth, skinWidth, 0f);
            RaycastHit2D hit;

            if (deltaMovement.x != 0f)
            {
                float direction = Mathf.Sign(deltaMovement.x);
                float length = Mathf.Abs(deltaMovement.x) + skinWidth;
                for (int i = 0; i < rayCount; i++)
                {
                    Vector2 origin = new Vector2(direction > 0f ? max.x : min.x, Mathf.Lerp(min.y, max.y, i / (rayCount - 1f)));
                    if (Cast(origin, Vector2.right * direction, length, false, out hit))
                    {
                        deltaMovement.x = (hit.distance - skinWidth) * direction;
                        length = hit.distance;
                        hits.Add(hit);
                    }
                }
            }

            if (deltaMovement.y != 0f)
            {
                float direction = Mathf.Sign(deltaMovement.y);
                float length = Mathf.Abs(deltaMovement.y) + skinWidth;
                for (int i = 0; i < rayCount; i++)
                {
                    // Cast from where the horizontal move left the body.
                    Vector2 origin = new Vector2(Mathf.Lerp(min.x, max.x, i / (rayCount - 1f)) + deltaMovement.x, direction > 0f ? max.y : min.y);
                    if (Cast(origin, Vector2.up * direction, length, direction < 0f, out hit))
                    {
                        deltaMovement.y = (hit.distance - skinWidth) * direction;
                        length = hit.distance;
                        hits.Add(hit);
                        if (direction < 0f) isGrounded = true;
                    }
                }
            }

            transform.position += deltaMovement;
            ignoreOneWayPlatformsThisFrame = false;
            velocity = Time.deltaTime > 0f ? deltaMovement / Time.deltaTime : Vector3.zero;

            if (onControllerCollidedEvent != null)
                for (int i = 0; i < hits.Count; i++)
                    onControllerCollidedEvent(hits[i]);
        }

        // The nearest hit that stops the body: not its own collider, not a trigger, not a ray that
        // starts inside, and one-way ground only from above.
        private bool Cast(Vector2 origin, Vector2 direction, float length, bool down, out RaycastHit2D nearest)
        {
            foreach (RaycastHit2D candidate in Physics2D.RaycastAll(origin, direction, length, -1))
            {
                if (candidate.distance == 0f || candidate.collider.isTrigger || candidate.collider.gameObject == gameObject)
                    continue;
                if (candidate.collider.CompareTag("OneWayGround") && (!down || ignoreOneWayPlatformsThisFrame))
                    continue;
                nearest = candidate;
                return true;
            }
            nearest = default(RaycastHit2D);
            return false;
        }
    }
}
