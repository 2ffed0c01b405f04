/*
 * Holds a recording as an ordered list of frames plus segment frame spans; AddFrame creates the
 * list on first use and counts each added frame in frameCount.
 */
using System.Collections.Generic;
using UnityEngine;

public class Recording : ScriptableObject
{

    public int frameCount;
    public Vector2Int[] segments;
    public List<Frame> frames;

    public void AddFrame(Frame frame)
    {
        if(frames == null)
        {
            frames = new List<Frame>();
        }
        frames.Add(frame);

        frameCount++;
    }

}
