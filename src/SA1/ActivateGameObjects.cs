/*
 * Trigger that switches on every GameObject in its array each time it runs.
 */
using UnityEngine;

namespace SA1
{
	public class ActivateGameObjects : UnityTriggerController
	{
		public GameObject[] gos;

		public override void Run()
		{
			foreach (var go in gos)
			{
				go.SetActive(true);
			}
		} // Run
	} // class ActivateGameObjects
} // namespace SA1
