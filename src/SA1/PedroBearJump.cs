/*
 * Trigger that spawns a Pedro_Bear prefab at origin and splits velocity into a vertical speed, a
 * horizontal speed and a direction.
 */
using UnityEngine;

namespace SA1
{
	public class PedroBearJump : UnityTriggerController
	{
		public Transform origin;
		public Vector2 velocity;

		public override void Run()
		{
			var go = Instantiate(Resources.Load("Prefabs/Pedro_Bear", typeof(GameObject)),
				origin.position, Quaternion.identity) as GameObject;

			var controller = go.GetComponent<PedroBearController>();

			controller.velocity.y = velocity.y;
			// Example: velocity.x -3 gives speed 3 and direction -1. Mathf.Sign of 0 returns 1.
			controller.speed = Mathf.Abs(velocity.x);
			controller.direction = (int) Mathf.Sign(velocity.x);
		} // Run
	} // class PedroBearJump
} // namespace SA1
