/*
 * Trigger script that, on start, has the level narrator play the sound given by its first
 * argument.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlaySound : TriggeredScript
{

	private void Start()
	{
		FindObjectOfType<Narator_Level1>().PlaySound(argumentValues[0]);
	} // Start

	private void Update()
	{
		
	} // Update
} // class PlaySound
