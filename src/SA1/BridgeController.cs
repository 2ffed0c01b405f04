using System.Collections.Generic;
using UnityEngine;

namespace SA1
{
    /// <summary>
    /// The bridge before the boss. Once fall is set (BossCat.CutRope, FakeFinish.Run) it drops
    /// under gravity with everything under it in the hierarchy, and is destroyed once below the
    /// camera's view.
    /// </summary>
    public class BridgeController : MonoBehaviour
    {
        public bool fall;
        public float gravity = -10f;

        private float velocityY;
        private List<Collider2D> parts;

        void Update()
        {
            if (!fall)
            {
                return;
            }

            // Its colliders become triggers, which Player passes through ("Bridge" triggers), so
            // nothing stands on the falling bridge.
            if (parts == null)
            {
                parts = new List<Collider2D>();
                AddColliders(transform);
                foreach (Collider2D part in parts)
                {
                    part.isTrigger = true;
                }
            }

            velocityY += gravity * Time.deltaTime;
            transform.position += new Vector3(0f, velocityY * Time.deltaTime, 0f);

            // The top of the bridge is its highest collider, or its position when it has none.
            float top = transform.position.y;
            foreach (Collider2D part in parts)
            {
                if (part != null)
                {
                    top = Mathf.Max(top, part.bounds.max.y);
                }
            }

            if (top < Camera.main.transform.position.y - Camera.main.orthographicSize)
            {
                Destroy(gameObject);
            }
        }

        void AddColliders(Transform t)
        {
            Collider2D part = t.GetComponent<Collider2D>();
            if (part != null)
            {
                parts.Add(part);
            }
            for (int i = 0; i < t.childCount; i++)
            {
                AddColliders(t.GetChild(i));
            }
        }
    }
}
