using UnityEngine;

/**
 * Representation of an action in a replay
 */
public class FrameAction : ScriptableObject
{
    /// <summary>
    /// Returning false means the action can't be applied yet, and playback retries it within the
    /// same frame.
    /// </summary>
    public virtual bool DoAction()
    {
        return true;
    }
}
