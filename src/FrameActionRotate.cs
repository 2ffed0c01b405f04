/*
 * Playback action that sets the world rotation of the object whose name is the recorded id.
 */
using UnityEngine;

[System.Serializable]
public class FrameActionRotate : FrameAction
{
    public Quaternion rot;
    public int id;

    public override bool DoAction()
    {
        GameObject go = GameObject.Find(id.ToString());
        go.transform.rotation = this.rot;
        return true;
    }
}
