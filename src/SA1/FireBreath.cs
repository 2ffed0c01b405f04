using UnityEngine;

namespace SA1
{
    /// <summary>
    /// Moves sideways at a constant speed. A negative speed moves left in local space.
    /// </summary>
    public class FireBreath : Enemy
    {

        public float speed = -10f;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            transform.Translate(speed * Time.deltaTime, 0, 0);
        }

        /// <summary>
        /// Kills the player on trigger entry only.
        /// </summary>
        void OnTriggerEnter2D(Collider2D other)
        {
            if (other.CompareTag("Player"))
            {
                other.GetComponent<Player>().Die();
            }
        }
    }
}
