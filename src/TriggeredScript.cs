/*
 * Base for triggered scripts that holds the triggering entity, the target entities and the string
 * argument names and values. By default it reports that it cannot run multiple times and does
 * nothing on zone exit.
 */
using UnityEngine;
using System.Collections.Generic;

public class TriggeredScript : MonoBehaviour
{
	public GameObject triggeringEntity;
	public List<GameObject> entities;
	public List<string> argumentNames;
	public List<string> argumentValues;

	public virtual bool CanRunMultipleTimes()
	{
		return false;
	} // CanRunMultipleTimes

	public virtual void OnExitTriggerZone(Collider2D other)
	{

	} // OnExitTriggerZone
} // class TriggeredScript
