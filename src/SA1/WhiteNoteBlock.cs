/*
 * Block that is hidden at start. On collision with the player it becomes visible, plays its note
 * sound and sets the player's vertical velocity to 10.
 */
using UnityEngine;

namespace SA1
{
	public class WhiteNoteBlock: MonoBehaviour
	{
		public AudioClip noteSFX;

		private void Start()
		{
			GetComponent<SpriteRenderer>().enabled = false;
		} // Start

		public void CollisionWithPlayer(Player p)
		{
			GetComponent<SpriteRenderer>().enabled = true;

			SFXPlayer.Play(noteSFX, 1);

			p.SetVerticalVelocity(10);
		} // CollisionWithPlayer
	}
} // namespace SA1
