/*
 * Replays a sorting change: it finds the scene object named after the recorded ID and sets both
 * its renderer's sorting layer and its order, always reporting success so Replayer never retries
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

public class FrameActionSpriteSorting : FrameAction
{
    public int sortingLayerID;
    public int orderInLayer;
    public int id;

    public FrameActionSpriteSorting()
    {

    }

    public override bool DoAction()
    {
        GameObject go = GameObject.Find(id.ToString());
        SpriteRenderer sr = go.GetComponent<SpriteRenderer>();

        sr.sortingLayerID = sortingLayerID;
        sr.sortingOrder = orderInLayer;

        return true;
    }

}
