/*
 * Trigger that calls Activate on the IActivateable component of every listed object.
 */
using UnityEngine;


namespace SA1
{
	public class TriggerActivatable : UnityTriggerController
	{
		public GameObject[] gos;

		public override void Run()
		{
			foreach (var go in gos)
			{
				go.GetComponent<IActivateable>().Activate();
			}
		} // Run
	}
}
