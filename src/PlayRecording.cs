/*
 * Plays back the recording for the current level from the death segment onward. Load picks the
 * replay resource by scene name and plays every frame up to the segment start in one pass. It then
 * leaves playback paused. Each unpaused Update plays one more frame until the segment's end frame.
 */
using UnityEngine;
using System.Collections.Generic;
using SA1;

public class PlayRecording : MonoBehaviour
{

    public Recording recording;
    public bool paused = false;
    int frameIndex = 0;
    int segment;
    bool loaded = false;

    List<FrameAction> lastUpdate;

    int startFrame;
    int endFrame;

    public void Load()
    {
		string sceneName = GameState.instance.SceneForLevel(GameState.instance.currentLevel);
		recording = Resources.Load("Replays/" + sceneName, typeof (Recording)) as Recording;
		lastUpdate = new List<FrameAction>();
		// A deathSegment below 1 is clamped to 1. Segments are one-based here, with x as the start
		// frame and y as the end frame.
		segment = Mathf.Max(1, GameState.instance.deathSegment);

		startFrame = recording.segments[segment - 1].x;
		endFrame = recording.segments[segment - 1].y;

		FastForward(startFrame);
		frameIndex = startFrame + 1;
		paused = true;

		loaded = true;
    }

	void FastForward(int frameIndex)
	{
		// The bound is inclusive, so startFrame itself is played, which is why playback resumes at
		// startFrame + 1.
		for (int i = 0; i <= frameIndex; i++)
		{
			PlayFrame(i);
		}
	}

	void Update()
	{
		if (paused || !loaded)
			return;
				
		if (frameIndex < endFrame)
		{
            PlayFrame(frameIndex);
            frameIndex++;
        }
	}

	void PlayFrame(int f)
	{
		Frame frame = recording.frames[f];
		foreach (FrameAction action in frame.actions)
		{
			if (!action.DoAction())
				lastUpdate.Add(action);

		}

		// Retry failed actions, try max 5 frames
		int retryCtr = 0;
		// Each pass reruns the failed actions and drops those that succeed. After the sixth pass
		// it warns and stops, and Clear discards whatever still failed.
		while (lastUpdate.Count > 0)
		{
			retryCtr++;
			lastUpdate.RemoveAll(delegate (FrameAction action)
			{
				return action.DoAction() == true;
			});

			if (retryCtr > 5)
			{
				Debug.LogWarning("Can't play frame after " + retryCtr + " iterations.");
				break;
			}
		}
		lastUpdate.Clear();
	}

	public float Progress()
	{
		if (frameIndex >= endFrame)
		{
			return 1f;
		}
		// Example: start 100, end 300, frameIndex 200 gives (200-100)/200 = 0.5.
		return (float)(frameIndex - startFrame) / (endFrame - startFrame);
    }
}
