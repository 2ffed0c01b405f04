/*
 * Trigger that activates an inactive flagpole enemy once and points it toward the player's side,
 * then destroys itself. A player left of the pole gives direction -1, and an equal or greater x
 * gives +1.
 */
using UnityEngine;

namespace SA1
{
	public class ActivateFlagpole : UnityTriggerController
	{
		public Transform player;
		public GameObject flagpole;

		public override void Run()
		{
			var p = flagpole.GetComponent<EnemyFlagpoleController>();
			if (p.active == false)
			{
				p.active = true;
				if (player.position.x < flagpole.transform.position.x)
				{
					p.direction = -1;
				}
				else
				{
					p.direction = 1;
				}
				Destroy(this.gameObject);
			}
		} // Run
	} // class ActivateFlagpole
} // namespace SA1
