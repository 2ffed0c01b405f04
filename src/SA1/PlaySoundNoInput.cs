/*
 * Trigger script that locks player input and has the narrator play the sound given by its first
 * argument. It then unlocks input after currentPlaying's length in seconds.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SA1
{
	public class PlaySoundNoInput : TriggeredScript
	{

		private void Start()
		{
			FindObjectOfType<Player>().ignoreInput = true;

			var narrator = FindObjectOfType<Narator_Level1>();

			narrator.PlaySound(argumentValues[0]);

			Invoke("EnableMovement", narrator.currentPlaying.length);
		} // Start

		private void EnableMovement()
		{
			FindObjectOfType<Player>().ignoreInput = false;
		} // EnableMovement

		private void Update()
		{
			
		} // Update
	} // class PlaySoundNoInput
} // namespace SA1
