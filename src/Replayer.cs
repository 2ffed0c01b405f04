/*
 * Plays a Recording back one frame per Update, at a target of 30 fps, by running every action of
 * that frame. When segment is non-zero, Start first replays all earlier frames at once and then
 * plays only that segment's span.
 */
using System.Collections.Generic;
using SA1;
using UnityEngine;
using UnityEngine.UI;

public class Replayer : MonoBehaviour
{

    public Recording recording;
    public int frameIndex;
    [Range(0, 7)]
    public int segment;
    private List<FrameAction> lastUpdate;
    private int startFrame;
    private int endFrame;

    void Start()
    {
        Application.targetFrameRate = 30;
        lastUpdate = new List<FrameAction>();
        startFrame = 0;
        if(segment != 0)
        {
            // Segment n reads segments[n - 1]; for example, segment 1 with span (40, 120)
            // fast-forwards frames 0 to 39 and then plays frames 40 to 119.
            startFrame = recording.segments[segment - 1].x;
            endFrame = recording.segments[segment - 1].y;
            FastForward(startFrame);
        }
        else
        {
            endFrame = recording.frameCount;
        }
        frameIndex = startFrame;
    }

    void FastForward(int frameIndex)
    {
        for(int i = 0; i < frameIndex; i++)
        {
            PlayFrame(i);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(frameIndex < endFrame)
        {
            PlayFrame(frameIndex);
            frameIndex++;
        }

    }

    private void PlayFrame(int f)
    {
        Frame frame = recording.frames[f];
        foreach(FrameAction action in frame.actions)
        {
            if(!action.DoAction())
            {
                lastUpdate.Add(action);
            }
        }
        // Actions that return false are retried after the rest of the frame has run, so later
        // actions in the same frame can make them succeed; RemoveAll drops each one that now
        // succeeds.
        int tries = 0;
        while(lastUpdate.Count > 0)
        {
            tries++;
            lastUpdate.RemoveAll((action) =>
            {
                return action.DoAction();
            }
            );
            // After five tries it warns and gives up, so an action that always fails is dropped.
            if(tries > 5)
            {
                Debug.LogWarning("Can't play frame after " + tries + " iterations.");
                break;
            }
        }
        lastUpdate.Clear();
    }
}
