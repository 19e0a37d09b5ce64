/*
 * Multiplies the object's scale once in Awake when the screen's diagonal in inches matches the
 * chosen class: under 7 for Phone, 7 or more for Tablet. For example, 2048x1536 at 264 dpi gives
 * about 7.76 by 5.82 inches, a diagonal of about 9.7, so Tablet. A dpi of 0 leaves the scale
 * unchanged.
 */
using UnityEngine;

public class GUIScale : MonoBehaviour {
	
	public enum ScaleType{Phone, Tablet};
	
	public ScaleType applyScale = ScaleType.Phone;
	public float scale;
	
	void Awake(){
		AdjustScale();
	}
	
	private void AdjustScale(){
		float dpi = Screen.dpi;
		
		if(dpi != 0){ // network device doesnt provide this value yet
			Vector2 resolutionInInches = new Vector2(Screen.width / dpi, Screen.height / dpi);
			float diag = Mathf.Sqrt(resolutionInInches.sqrMagnitude);
		
			if(diag < 7 && applyScale == ScaleType.Phone){
				transform.localScale *= scale;
				Debug.Log("Running not on iPad3! GUI Scaling applied!");
			}
		
			if(diag >= 7 && applyScale == ScaleType.Tablet){
				transform.localScale *= scale;
			}
			
			Debug.Log("Screen DPI: " + Screen.dpi + " Display Size: " + diag + "\"");
		}else{
			Debug.LogWarning("Can't determine DPI of current device");
		}
		
	}
}
