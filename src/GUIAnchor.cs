using UnityEngine;
using System.Collections.Generic;

public class GUIAnchor : MonoBehaviour{
	public enum AnchorType{
		LEFT,
		RIGHT,
		TOP,
		BOTTOM,
		CUSTOM_X,
		CUSTOM_Y,
		CUSTOM_BOTH
	}
	
	private const int defaultLeftOffset = 40;
	
	public AnchorType align = AnchorType.LEFT;
	public int offset;
	public bool offsetInPercent;

	//GameObjects that provide the min/max values given into the custom AnchorMethod
	//(Use an empty Gameobject for this, no mesh is needed, this reduces draw calls)
	public GameObject LeftBound;
	public GameObject RightBound;
	public GameObject TopBound;
	public GameObject BottomBound;
	
	private Vector3 defaultPosition;
	
	//A List of Vectors from which the boundaries can be calculated during the update call
	private List<Vector3> bounds;
	
	//Counter that decides whether a GameObject is initialized properly before applying its anchor
	private int frameCount;
	
	void OnEnable(){
		defaultPosition = transform.position;
		AdjustAnchor();
	}
	
	
	void Update(){
		//This is a workaround since in certain cases the anchor is called while the game-object has not been initialized properly yet (position-wise)
		//As a result, the GUI won't be positioned correctly and can't be repositioned since it would have already been disabled by the disble-message,
		//as a solution we _just wait_ for 2 frames before properly applying the anchor. 
		if(frameCount > 1){
			return;
		}
		if(align != AnchorType.CUSTOM_X && align != AnchorType.CUSTOM_Y && align != AnchorType.CUSTOM_BOTH){
			return;
		}
		
		frameCount++;
		
		
		if(!HandleCustomAlignement){
			return;
		}
		
		switch (align) {
			case AnchorType.CUSTOM_BOTH:
				transform.position = new Vector3(( (bounds[1]-bounds[0]) * 0.5f + bounds[0]).x,
				                                 ( (bounds[3]-bounds[2]) * 0.5f + bounds[2]).y,
												 transform.position.z); 
				break;
			
			case AnchorType.CUSTOM_X:
				transform.position = new Vector3 ( ( (bounds[1]-bounds[0]) * 0.5f + bounds[0]).x,
				                                  transform.position.y,
				                                  transform.position.z);
				break;
			
			case AnchorType.CUSTOM_Y:
				transform.position = new Vector3 ( transform.position.x,
				                                  ( (bounds[1]-bounds[0]) * 0.5f + bounds[0]).y,
				                                  transform.position.z);
				break;
		}
	}
	
	public void AdjustAnchor(){
		
		tk2dUICamera otkCam = UnityEngine.Camera.FindObjectOfType<tk2dUICamera>();
		Camera camera = otkCam.camera;
		
		if(offsetInPercent){
			this.offset = ConvertToScreenPercentOffset(this.offset);
			this.offsetInPercent = false;
		}
		
		switch (align) {
		
		case AnchorType.LEFT:			
			Vector3 pos = camera.ScreenToWorldPoint(new Vector3(offset, 0, 0));
			transform.position = new Vector3(pos.x, defaultPosition.y, defaultPosition.z);
			break;
			
		case AnchorType.RIGHT:
			pos = camera.ScreenToWorldPoint(new Vector3(Screen.width - offset, 0, 0));
			transform.position = new Vector3(pos.x, defaultPosition.y, defaultPosition.z);
			break;
			  
		case AnchorType.TOP:
			pos = camera.ScreenToWorldPoint(new Vector3(0, Screen.height - offset, 0));
			transform.position = new Vector3(defaultPosition.x, pos.y, defaultPosition.z);
			break;
			
		case AnchorType.BOTTOM:
			pos = camera.ScreenToWorldPoint(new Vector3(0, offset, 0));
			transform.position = new Vector3(defaultPosition.x, pos.y, defaultPosition.z);
			break;
		}
	}
	
	public bool HandleCustomAlignement{
		get{
			bounds = new List<Vector3>();
			
			switch (align) {
			case AnchorType.CUSTOM_BOTH:
				if(LeftBound == null || RightBound == null || TopBound == null || BottomBound == null){
					Debug.LogWarning(gameObject.name + "'s alignement is set to custom, but input is missing. Aborting Component.");
					this.enabled = false;
					return false;
				}
				
				bounds.Add(LeftBound.transform.position);
				bounds.Add(RightBound.transform.position);
				bounds.Add(TopBound.transform.position);
				bounds.Add(BottomBound.transform.position);
			
				break;
				
				case AnchorType.CUSTOM_X:
				if(LeftBound == null || RightBound == null){
					Debug.LogWarning(gameObject.name + "'s alignement is set to custom, but input is missing. Aborting Component.");
					this.enabled = false;
					return false;
				}
					
				bounds.Add(LeftBound.transform.position);
				bounds.Add(RightBound.transform.position);
				break;
				
				case AnchorType.CUSTOM_Y:
				if(TopBound == null || BottomBound == null){
					Debug.LogWarning(gameObject.name + "'s alignement is set to custom, but input is missing. Aborting Component.");
					this.enabled = false;
					return false;
				}
					
				bounds.Add(TopBound.transform.position);
				bounds.Add(BottomBound.transform.position);
				break;
			}
			
			return true;
		}
	}
	
	private int ConvertToScreenPercentOffset(int offset){
		int convertedOffset = -1;
		
		if(offset > 100 || offset < 0){
			Debug.LogError("Input Offset > 100!!! Can't convert it to percent! offset: " + offset);
			return convertedOffset;
		}
		
		
		if(align == AnchorType.BOTTOM || align == AnchorType.TOP){
			convertedOffset = (offset * Screen.height) / 100;
		}else if(align == AnchorType.LEFT || align == AnchorType.RIGHT){
			convertedOffset = (offset * Screen.width) / 100;
		}
		
		Debug.LogWarning("Screen.width = " + Screen.width);
		Debug.LogWarning("Screen.height = " + Screen.height);
		Debug.LogWarning("convertedOffset = " + convertedOffset);
		
		return convertedOffset;
	}
}
