/*
 * Holds one replay frame's actions. The list stays null until the first AddAction.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Frame
{
    public List<FrameAction> actions;

    public void AddAction(FrameAction action)
    {
        if (actions == null)
        {
            actions = new List<FrameAction>();
        }
        actions.Add(action);
    }
}
