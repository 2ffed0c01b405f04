/*
 * Trigger that ends the level only while the player's input is locked and the player has hit the
 * flagpole block. It either shows the rate dialog, which defers the next level to
 * DialogBoxDismissed, or starts the next level directly. Both paths pass showEndOfLevelAd.
 */
using UnityEngine;

namespace SA1
{
	public class TriggeredEndLevel : UnityTriggerController, IDialogBoxDelegate
	{
		public bool showRateMyAppDialog;
		private Player player;

		public bool showEndOfLevelAd = true;

		private void Start()
		{
			player = FindObjectOfType<Player>();
		} // Start

		public override void Run()
		{
			if (player.ignoreInput && player.hitFlagPoleBlock)
			{
					player.dontCallMoveOnController = true;

					if (showRateMyAppDialog)
					{
						UIGameSceneController.instance.ShowRateAppDialog(this);
					}
					else
					{
						GameState.instance.RunNextLevel(showEndOfLevelAd);
					}
			}
		} // Run

		public void DialogBoxDismissed()
		{
			GameState.instance.RunNextLevel(showEndOfLevelAd);
		} // DialogBoxDismissed
	}
} // namespace SA1
