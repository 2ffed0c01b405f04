/*
 * Maps an x coordinate to an index in an ordered list of segment transforms, and draws the chain
 * as editor gizmos.
 */
using UnityEngine;

public class SegmentsController : MonoBehaviour {
	public Transform[] segments;
	public static SegmentsController instance;
	public bool forceSegment;
	public int forcedSegment;

	void OnDrawGizmos() {
		if(segments.Length < 2) return;
		for(int i = 0; i <= segments.Length - 2; i++) {
			Gizmos.color = new Color(0, 1, 0, 0.5f);
			Gizmos.DrawLine(segments[i].position, segments[i+1].position);		
		}
	}

	void Awake() {
		instance = this;
	}

	public int SegmentForPosition(float x) {
		if(forceSegment) {
			return forcedSegment;
		}
		int i = 1;
		// The loop counts the segments whose x is below x: segments at 0, 10 and 20 with x 15 give
		// 2.
		for(; i-1 < segments.Length && segments[i-1].position.x < x; i++) {}

		return i-1;
	}
}
