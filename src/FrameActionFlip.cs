/*
 * Playback action that sets both flip flags on the SpriteRenderer of the object named by the
 * recorded id. The object must already exist with that renderer.
 */
using UnityEngine;

[System.Serializable]
public class FrameActionFlip : FrameAction
{
    public bool flipX;
    public bool flipY;
    public int id;

    public override bool DoAction()
    {
        GameObject go = GameObject.Find(id.ToString());
        SpriteRenderer r = go.GetComponent<SpriteRenderer>();
        r.flipX = flipX;
        r.flipY = flipY;
        

        return true;
    }
}
