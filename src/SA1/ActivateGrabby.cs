/*
 * Trigger that sets active on the Grabby component of each listed object, skipping entries that
 * are null or destroyed.
 */
using UnityEngine;

namespace SA1
{
	public class ActivateGrabby : UnityTriggerController
	{
		public GameObject[] gos;

		public override void Run()
		{
			foreach (var go in gos)
			{
				if (go != null)
				{
					go.GetComponent<Grabby>().active = true;
				}
			}
		} // Run
	} // class ActivateGrabby
} // namespace SA1
