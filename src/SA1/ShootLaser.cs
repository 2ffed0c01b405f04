/*
 * Trigger that activates the laser only when the box type is Empty and the laser exists and is
 * inactive.
 */
using UnityEngine;

namespace SA1
{
	public class ShootLaser: UnityTriggerController
	{
		public BoxController box;
		public GameObject laser;

		public override void Run()
		{
			if (box.type == BoxType.Empty && laser && !laser.activeInHierarchy)
			{
				laser.SetActive(true);
			}
		}
	}
} // namespace SA1
