/*
 * Animates a currency label. Init sets the start and end values, the duration and the format
 * string. StartAnimate grows the label's y scale from 0 to 1 and then begins counting, while
 * StartCount counts at once. Each frame, the count rises at a speed that covers the whole range in
 * the given duration. It rewrites the text and raises Finished when it reaches the end value.
 * Disabling the object stops both phases.
 */
using UnityEngine;

public class GUICountUp : MonoBehaviour {

	public delegate void GUICountUpEvent();
	public GUICountUpEvent Finished;
	
	private tk2dTextMesh textMesh;
	private float countVal;
	private int curVal, endVal;
	private float speed;
	
	private string str = "{0}";
	
	private bool doCount;
	private bool doAnimate;
	
	// Use this for initialization
	void Start () {
		textMesh = GetComponent<tk2dTextMesh>();
		updateElement();
	}
	
	// Update is called once per frame
	void Update () {
		if(doCount){
			countVal += CustomTime.Instance.deltaTime * speed;
			// countVal only ever grows. If end < start, the Min clamps curVal to endVal on the
			// first frame, so the count finishes at once.
			curVal = Mathf.Min(Mathf.FloorToInt(countVal), endVal);
			updateElement();
			if(curVal == endVal){
				doCount = false;
				if(Finished != null){
					Finished();
				}
			}
		}
		
		if(doAnimate){
			if(transform.localScale.y < 1){
				// The scale grows at 4 per second, so it goes from 0 to 1 in about a quarter
				// second before the count starts.
				float sy = Mathf.Min(transform.localScale.y + CustomTime.Instance.deltaTime * 4, 1);
				transform.localScale = new Vector3(transform.localScale.x, sy, transform.localScale.z);
			}else{
				doAnimate = false;
				StartCount();
			}
		}
		
		
	}
	
	void OnEnable(){
		// textMesh is only fetched in Start, so an enable or Init before Start skips the redraw.
		if(textMesh != null){
			updateElement();
		}
	}
	
	void OnDisable(){
		doAnimate = false;
		doCount = false;
	}
	
	public void Init(int start, int end, float dur, string str = "{0}", bool aniScale = true){
		curVal = start;
		countVal = curVal;
		endVal = end;
		// With start 0, end 500 and dur 2, the speed is 250 per second.
		speed = Mathf.Abs(end-start) / dur;
		this.str = str;
		if(aniScale){
			transform.localScale = new Vector3(1, 0, 1);
		}else{
			transform.localScale = new Vector3(1, 1, 1);
		}
		
		if(textMesh != null){
			updateElement();
		}
	}
	
	public void StartCount(){
		if(!doCount){
			doCount = true;
		}
	}
	
	public void StartAnimate(){
		if(!doAnimate){
			doAnimate = true;
		}
	}
	
	private void updateElement(){
		textMesh.text = str.Replace("{0}", SettingData.BuildCurrencyString(curVal));
		
	}
}
