/*
 * Trigger that makes every listed brick fall, then sets the boss animator's cut_rope flag.
 */
using UnityEngine;

namespace SA1
{
	public class BridgeTrigger : UnityTriggerController
	{
		public BrickController[] bricks;
		public GameObject boss;

		public override void Run()
		{
			foreach (var brick in bricks)
			{
				brick.MakeFall();
			}

			boss.GetComponent<Animator>().SetBool("cut_rope", true);
		} // Run
	} // class BridgeTrigger
} // namespace SA1
