/*
 * Pans and zooms the map through the viewer while the component is enabled. It subscribes to drag
 * and pinch gestures on enable and removes them on disable. Disabling it, as the driver menu does,
 * stops map input.
 */
using UnityEngine;

public class MapControllerTouch : MapController {	
	
	public float moveSpeed = 1f;
	public float zoomSpeed = 1f; 
	

	private void OnEnable(){
		Gesture.onDraggingE += OnDragging;
		Gesture.onPinchE += OnPinch;
	}

	private void OnDisable(){
		Gesture.onDraggingE -= OnDragging;
		Gesture.onPinchE -= OnPinch;
	}
	
	
	private void OnDragging(DragInfo dragInfo)
	{
		viewer.MoveCamera(dragInfo.delta * moveSpeed);
	}

	
	private void OnPinch(PinchInfo pinfo)
	{	
		// Dividing the pinch magnitude by 200 scales it down before zoomSpeed is applied.
		viewer.ZoomCamera(pinfo.magnitude / 200 * zoomSpeed);
	}
	
}
