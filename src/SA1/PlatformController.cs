using UnityEngine;

namespace SA1
{
    /// <summary>
    /// A moving platform ("Prefabs/Platform", tag "Platform"). It moves at speed back and forth
    /// along localWaypoints, taken relative to where it starts, carries the player standing on it,
    /// and is destroyed after TTL seconds when TTL is above 0. A platform from SpawnPlatforms1
    /// asks its spawner to speed up once the player stands on it, and speeds up with it.
    /// </summary>
    public class PlatformController : MonoBehaviour
    {
        public Vector3[] localWaypoints = new Vector3[2];
        public float TTL;
        public float speed = 1f;
        public Transform player;
        public SpawnPlatforms1 spawner;

        Vector3[] globalWaypoints;
        int fromWaypoint;
        int toWaypoint = 1;
        float percentBetweenWaypoints;

        void Start()
        {
            globalWaypoints = new Vector3[localWaypoints.Length];
            for (int i = 0; i < localWaypoints.Length; i++)
            {
                globalWaypoints[i] = transform.position + localWaypoints[i];
            }

            // A platform placed from level data has no spawner to hand it the player.
            if (player == null)
            {
                player = GameObject.FindGameObjectWithTag("Player").transform;
            }

            if (spawner != null)
            {
                spawner.OnSpeedUp += SpeedUp;
            }
        }

        void OnDestroy()
        {
            if (spawner != null)
            {
                spawner.OnSpeedUp -= SpeedUp;
            }
        }

        void Update()
        {
            if (TTL > 0)
            {
                TTL -= Time.deltaTime;
                if (TTL <= 0)
                {
                    Destroy(gameObject);
                    return;
                }
            }

            // Whether the player stands on it is judged before it moves.
            bool carrying = PlayerOnTop();

            Vector3 move = NextMove();
            transform.position += move;

            if (carrying)
            {
                // Skipped while something else, such as a pipe, moves the player.
                if (!player.GetComponent<Player>().dontCallMoveOnController)
                {
                    player.GetComponent<Controller2D>().Move(move, true);
                }

                if (spawner != null)
                {
                    spawner.TrySpeedUp();
                }
            }
        }

        /// <summary>
        /// Doubles the speed; the spawner calls it on platforms made after its speed-up, and its
        /// OnSpeedUp event on the rest.
        /// </summary>
        public void SpeedUp()
        {
            speed *= 2f;
        }

        /// <summary>
        /// This frame's step toward the next waypoint, turning back at either end of the list.
        /// </summary>
        Vector3 NextMove()
        {
            if (globalWaypoints.Length < 2)
            {
                return Vector3.zero;
            }

            Vector3 from = globalWaypoints[fromWaypoint];
            Vector3 to = globalWaypoints[toWaypoint];
            float distance = Vector3.Distance(from, to);
            percentBetweenWaypoints = (distance > 0) ? percentBetweenWaypoints + speed * Time.deltaTime / distance : 1f;
            percentBetweenWaypoints = Mathf.Min(percentBetweenWaypoints, 1f);
            Vector3 next = Vector3.Lerp(from, to, percentBetweenWaypoints);

            if (percentBetweenWaypoints >= 1f)
            {
                percentBetweenWaypoints = 0;
                int step = toWaypoint - fromWaypoint;
                fromWaypoint = toWaypoint;
                if (toWaypoint + step < 0 || toWaypoint + step >= globalWaypoints.Length)
                {
                    step = -step;
                }
                toWaypoint += step;
            }

            return next - transform.position;
        }

        /// <summary>
        /// True when the player's feet rest on the platform's top within its width.
        /// </summary>
        bool PlayerOnTop()
        {
            Bounds feet = player.GetComponent<Collider2D>().bounds;
            Bounds top = GetComponent<Collider2D>().bounds;
            return feet.max.x > top.min.x && feet.min.x < top.max.x && Mathf.Abs(feet.min.y - top.max.y) < 0.05f;
        }
    }
}
