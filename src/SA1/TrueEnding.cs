/*
 * Trigger that locks input, walks the player right at speed 2 and plays the credit song on the
 * background music controller.
 */
using UnityEngine;

namespace SA1
{
	public class TrueEnding:UnityTriggerController
	{
		public Player player;
		public AudioClip creditSong;

		public override void Run()
		{
			Debug.Log("True Ending");
			player.ignoreInput = true;
			player.SetHorizontalVelocity(2f, false);

			UIGameSceneController.instance.BGMController.PlayClip(creditSong);
		}
	}
} // namespace SA1
