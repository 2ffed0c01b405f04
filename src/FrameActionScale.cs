/*
 * Playback action that sets the local scale of the object whose name is the recorded id.
 */
using UnityEngine;

[System.Serializable]
public class FrameActionScale : FrameAction
{
    public Vector3 scale;
    public int id;

    public override bool DoAction()
    {
        GameObject go = GameObject.Find(id.ToString());
        go.transform.localScale = this.scale;
        return true;
    }
}
