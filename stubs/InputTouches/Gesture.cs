// Stands in for the Input.Touches gesture library: the Gesture component with its static events and the
// infos they carry. No touch device exists here; Dragging/DraggingEnd/Pinch/Swipe raise an event as the
// device would.
using UnityEngine;

public class Gesture : MonoBehaviour {
	public delegate void DragHandler(DragInfo dragInfo);
	public delegate void PinchHandler(PinchInfo pinchInfo);
	public delegate void SwipeHandler(SwipeInfo swipeInfo);

	public static event DragHandler onDraggingE;
	public static event DragHandler onDraggingEndE;
	public static event PinchHandler onPinchE;
	public static event SwipeHandler onSwipeE;

	public static void Dragging(DragInfo info) { if (onDraggingE != null) onDraggingE(info); }
	public static void DraggingEnd(DragInfo info) { if (onDraggingEndE != null) onDraggingEndE(info); }
	public static void Pinch(PinchInfo info) { if (onPinchE != null) onPinchE(info); }
	public static void Swipe(SwipeInfo info) { if (onSwipeE != null) onSwipeE(info); }
}

public class DragInfo {
	public Vector2 pos;
	public Vector2 delta;
	public int fingerCount;

	public DragInfo(Vector2 pos, Vector2 delta, int fingerCount) {
		this.pos = pos;
		this.delta = delta;
		this.fingerCount = fingerCount;
	}
}

public class PinchInfo {
	public float magnitude;
	public Vector2 pos1;
	public Vector2 pos2;

	public PinchInfo(float magnitude, Vector2 pos1, Vector2 pos2) {
		this.magnitude = magnitude;
		this.pos1 = pos1;
		this.pos2 = pos2;
	}
}

public class SwipeInfo {
	public Vector2 startPoint;
	public float angle;
}
