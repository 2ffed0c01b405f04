/*
 * Trigger that sets falling on every listed spikes controller.
 */
using UnityEngine;

namespace SA1
{
	public class MakeSpikesFall : UnityTriggerController
	{
		public SpikesController[] gos;

		public override void Run()
		{
			foreach (var go in gos)
			{
				go.falling = true;
			}
		} // Run
	}
}
