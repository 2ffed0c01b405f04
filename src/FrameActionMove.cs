/*
 * Playback action that moves the object named by id. The position is local, so it is relative to
 * any parent.
 */
using UnityEngine;

[System.Serializable]
public class FrameActionMove : FrameAction
{
    public Vector3 position;
    public int id;

    public override bool DoAction()
    {
        GameObject go = GameObject.Find(id.ToString());
        go.transform.localPosition = this.position;
        return true;
    }
}
