/*
 * Replays a tint change by finding the object named after the recorded ID and setting the color of
 * its SpriteRenderer.
 */
using UnityEngine;
using UnityEngine.UI;

public class FrameActionSpriteTint : FrameAction
{
    public int id;
    public Color color;

    public FrameActionSpriteTint()
    {

    }

    public override bool DoAction()
    {
        GameObject go = GameObject.Find(id.ToString());
        SpriteRenderer sr = go.GetComponent<SpriteRenderer>();

        sr.color = color;

        return true;
    }

}
