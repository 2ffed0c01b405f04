/*
 * Trigger that has the Grabby throw the flagpole and then clears the player's input lock and both
 * flagpole flags, which hands control back to the player. Start must cache both components before
 * Run is called.
 */
using UnityEngine;

namespace SA1
{
	public class GrabFlagPole : UnityTriggerController
	{
		public GameObject grabbyGO;
		public GameObject flagPole;
		public GameObject playerGO;

		private Grabby grabby;
		private Player player;

		public void Start()
		{
			grabby = grabbyGO.GetComponent<Grabby>();
			player = playerGO.GetComponent<Player>();
		}


		public override void Run()
		{
			grabby.GrabAndThrowFlagPole(flagPole);
			player.ignoreInput = false;
			player.goingDownFlagPole = false;
			player.hitFlagPoleBlock = false;
		}
	}
} // namespace SA1
