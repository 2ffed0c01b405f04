/*
 * Records gameplay as a list of frames: each Update opens a new Frame in the Recording, and
 * actions reported through the static AddAction during that frame land in it. LateUpdate scans for
 * SpriteRenderers and attaches a RecorderComponent to each new one, which then reports its own
 * creation and changes. Update also tracks which level segment a tracked transform is in and
 * stores the frame span of each finished segment.
 */
using System.Collections.Generic;
using SA1;
using UnityEngine;
using UnityEngine.UI;

public class Recorder : MonoBehaviour
{

    private Recording recording;
    public bool HalfframeRate = true;
    public List<FrameAction> actions;
    private HashSet<SpriteRenderer> recordedEntities;
    public static Recorder instance;
    public Frame currentFrame;
    public Vector2Int[] segmentsFrameIndex;
    public int cameraFollowTargetID;

    private int currentSegment;
    private int frameIndex;
    private int segmentStartFrame;
    private Transform segmentTracker;

    void Start()
    {
        instance = this;
        Destroy(this.gameObject);
    }

    public static void AddAction(FrameAction action)
    {
        instance.currentFrame.AddAction(action);
        instance.actions.Add(action);
    }

    // Update is called once per frame
    void Update()
    {
        int currentSegment = SegmentsController.instance.SegmentForPosition(segmentTracker.position.x);
        if(currentSegment > this.currentSegment)
        {
            // Stores the finished segment at index currentSegment - 1, so segment numbers start at
            // 1; the stretch before the first segment (0) is not stored.
            if(this.currentSegment > 0)
            {
                segmentsFrameIndex[this.currentSegment - 1].x = segmentStartFrame;
                // Example: segment 1 started at frame 40 and the tracker enters segment 2 at frame
                // 120, so entry 0 becomes (40, 120), and frame 120 itself belongs to segment 2.
                segmentsFrameIndex[this.currentSegment - 1].y = frameIndex;
            }
            segmentStartFrame = frameIndex;
            this.currentSegment = currentSegment;
        }
        currentFrame = new Frame();
        recording.AddFrame(currentFrame);
        frameIndex++;
    }

    void LateUpdate()
    {
        SpriteRenderer[] allRenderers = FindObjectsOfType<SpriteRenderer>();

        foreach(SpriteRenderer sr in allRenderers)
        {
            if(!recordedEntities.Contains(sr))
            {
                recordedEntities.Add(sr);
                sr.gameObject.AddComponent<RecorderComponent>();
            }
        }
    }
}
