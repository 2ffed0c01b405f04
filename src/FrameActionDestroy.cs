/*
 * Playback action that destroys the object whose name is the recorded id.
 */
using UnityEngine;

public class FrameActionDestroy : FrameAction
{
    public int id;

    public override bool DoAction()
    {
        GameObject go = GameObject.Find(id.ToString());
        GameObject.Destroy(go);

        return true;
    }
}
