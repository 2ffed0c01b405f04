/*
 * Trigger that stops the player, then two seconds later plays the credits song if one is set and
 * shows the ending layer.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SA1
{
	public class ShowCredits : UnityTriggerController
	{
		public Player player;
		public AudioClip creditsSong;


		public override void Run()
		{
			player.SetHorizontalVelocity(0f, true);
			Invoke("ShowThankYou", 2.0f);
		} // Run

		private void ShowThankYou()
		{
			if (creditsSong != null)
			{
				UIGameSceneController.instance.BGMController.PlayClip(creditsSong);
			}
			UIGameSceneController.instance.ShowEndingLayer();
		} // ShowThankYou
	}
} // namespace SA1
