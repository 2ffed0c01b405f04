/*
 * A ground piece that drops under its own gravity once StartFalling is called, either at once or
 * after fallDT seconds, and carries a standing player down with it until that player jumps.
 */
using UnityEngine;

namespace SA1
{
    public class GroundController : MonoBehaviour, IBreakable
    {
        public bool fallsWhenTouched;
        public float fallDT;

        bool startedFalling;
        bool active;

        public float gravity = -10f;
        private float YVelocity;
        Vector3 velocity = Vector3.zero;

        Player player;

        public bool canBreakBySuper = true;

        public void StartFalling()
        {
            StartFalling(null);
        }

        public void StartFalling(Player p)
        {
            // Only the first call has any effect; later calls, even with another player, are
            // ignored.
            if (startedFalling)
            {
                return;
            }

            startedFalling = true;
            player = p;

            if (player)
            {
                // OnPlayerJump unsubscribes this handler and drops the player, so they stop moving
                // with the ground.
                player.jumpDelegate += OnPlayerJump;
            }

            if (fallDT > 0)
            {
                Invoke("DoFalling", fallDT);
            }
            else
            {
                DoFalling();
            }
        }

        private void DoFalling()
        {
            active = true;

        }

        public void Update()
        {
            if (active)
            {
                YVelocity += gravity * Time.deltaTime;
                // velocity holds this frame's displacement; for example, gravity -10 after 0.5 s
                // gives YVelocity -5, about 0.083 down per frame at 60 fps. The rider's controller
                // gets the same displacement.
                velocity.y = YVelocity * Time.deltaTime;
                transform.Translate(velocity);

                if (player && !player.dontCallMoveOnController)
                {
                    var ctrl = player.GetComponent<Controller2D>();
                    ctrl.Move(velocity, true);
                }
            }

        }

        public void OnPlayerJump(Player p)
        {
            player.jumpDelegate -= OnPlayerJump;
            player = null;
        }

        public bool CanBreakBySuper()
        {
            return canBreakBySuper;
        }

        /// <summary>
        /// Does nothing, so a super break leaves this ground in place.
        /// </summary>
        public void Break()
        {
        }
    }
}
