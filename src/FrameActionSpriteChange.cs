/*
 * Replays a sprite swap: it finds the scene object whose name is the recorded ID, such as "42",
 * and assigns the stored sprite to its SpriteRenderer.
 */
using UnityEngine;
using UnityEngine.UI;

public class FrameActionSpriteChange : FrameAction
{
    public Sprite sprite;
    public int id;

    public FrameActionSpriteChange()
    {

    }

    public override bool DoAction()
    {
        GameObject go = GameObject.Find(id.ToString());
        SpriteRenderer sr = go.GetComponent<SpriteRenderer>();

        sr.sprite = sprite;

        return true;
    }

}
