/*
 * Replays visibility by enabling or disabling the SpriteRenderer of the object named after the
 * recorded ID, while the GameObject itself stays active.
 */
using UnityEngine;
using UnityEngine.UI;

public class FrameActionSpriteVisibility : FrameAction
{
    public int id;
    public bool visible;

    public FrameActionSpriteVisibility()
    {

    }

    public override bool DoAction()
    {
        GameObject go = GameObject.Find(id.ToString());
        SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
        sr.enabled = visible;

        return true;
    }

}
