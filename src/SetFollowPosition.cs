/*
 * Trigger script that sets the main camera's follow position from its first argument: middle, left
 * or right. With no argument it uses middle, and any other text changes nothing. It reports that
 * it can run multiple times.
 */
using UnityEngine;

public class SetFollowPosition : TriggeredScript
{

	private void Start()
	{
		var pos = "middle";

		if (argumentValues.Count > 0)
		{
			pos = System.Convert.ToString(argumentValues[0]);
		}

		if (pos == "middle")
		{
			Camera.main.GetComponent<FollowTarget>().SetCameraPosition(CameraPosition.Centered);
		}
		else if (pos == "left")
		{
			Camera.main.GetComponent<FollowTarget>().SetCameraPosition(CameraPosition.Left);
		}
		else if (pos == "right")
		{
			Camera.main.GetComponent<FollowTarget>().SetCameraPosition(CameraPosition.Right);
		}
	} // Start

	public override bool CanRunMultipleTimes()
	{
		return true;
	} // CanRunMultipleTimes
} // class SetFollowPosition
