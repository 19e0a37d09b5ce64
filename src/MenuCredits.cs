/*
 * Scrolling credits menu. Start turns the localized credits text's <h> and </h> tags into inline
 * colour codes built from the two inspector colours. It then resets the content to a start point 2
 * units below its scene position. Update moves the content up each frame at a speed that the two
 * buttons raise or lower within 0.1 to 3. Past the top limit the content jumps back to the start.
 * Closing restores the starting speed and position.
 */
using UnityEngine;

public class MenuCredits : MenuBase {
	
	
	public tk2dUIItem closeButton;
	public tk2dUIItem accelSpeed;
	public tk2dUIItem slowSpeed;
	public GameObject content;
	public tk2dTextMesh creditsText;
	public Transform reEnteringTransform;
	
	public Color headlineColor;
	public Color textColor;
	
	private Vector3 startPos;
	private float scrollSpeed = 0.3f;
	private float startSpeed;
	
	private float minSpeed = 0.1f;
	private float maxSpeed = 3;
	
	private float maxScroll;
	private Vector3 reEnteringPosition;

	void Start () {
		closeButton.OnUp += ClickedClose;
		startSpeed = scrollSpeed;
		startPos = content.transform.localPosition;
		startPos.y -= 2;
		var txt = SmartLocalization.LanguageManager.Instance.GetTextValue("Menu.Credits.Text");
		
		// Each colour channel is scaled to 0–255 and written as two hex digits. Red (1, 0, 0)
		// becomes "ff0000", and after the replacements below it appears as ^Cff0000ff, with full
		// alpha.
		var headlineCol = (((int)(headlineColor.r*255)).ToString("X2") + ((int)(headlineColor.g*255)).ToString("X2") + ((int)(headlineColor.b*255)).ToString("X2")).ToLower();
		var textCol = (((int)(textColor.r*255)).ToString("X2") + ((int)(textColor.g*255)).ToString("X2") + ((int)(textColor.b*255)).ToString("X2")).ToLower();
		
		txt = txt.Replace("<h>", "^C" + headlineCol + "ff");
		txt = txt.Replace("</h>", "^C" + textCol + "ff");
		
		
		
		// The mesh colour is set to white, so the inline codes alone decide the shown colours.
		creditsText.color = Color.white;
		creditsText.text = txt;
		creditsText.Commit();
		ResetPosition();
	}
	
	protected override void Init () {
		base.Init();
		menuState = MenuManager.MenuState.MENU_CREDITS;
	}
	
	protected override void ClickBack(){
		ClickedClose();
	}
	
	
	public void ClickedClose(){
		scrollSpeed = startSpeed;
		menuManager.CloseMenu(menuState, false);
		ResetPosition();
	}
	
	// Update is called once per frame
	void Update () {
		
		base.Update();
		
		if(maxScroll == 0){
			// The limit is measured on the first frame that still has it at 0, when the text's
			// rendered bounds are known. It is never measured again afterwards.
			maxScroll = creditsText.renderer.bounds.size.y + 4 - creditsText.transform.localPosition.y;
			reEnteringPosition = new Vector3(content.transform.localPosition.x, reEnteringTransform.localPosition.y + maxScroll - 4, content.transform.localPosition.z);
		}
		
		if(accelSpeed.IsPressed){
			// Holding accelerate multiplies the speed by about (1 + dt) each frame, and holding
			// slow multiplies it by (1 - 2dt). Both are clamped below.
			scrollSpeed += CustomTime.Instance.deltaTime * scrollSpeed;
		}else if(slowSpeed.IsPressed){
			scrollSpeed -= CustomTime.Instance.deltaTime * scrollSpeed * 2;
		}
		
		scrollSpeed = Mathf.Clamp(scrollSpeed, minSpeed, maxSpeed);
		
		
		Vector3 newPos = content.transform.localPosition + new Vector3(0, CustomTime.Instance.deltaTime * scrollSpeed, 0);
		// Going past maxScroll restarts the roll from startPos. At or below one unit under
		// startPos, the content instead jumps to reEnteringPosition.
		if(newPos.y > maxScroll){
			
			ResetPosition();
		}else if(newPos.y <= startPos.y - 1){
			content.transform.localPosition = reEnteringPosition;
		}else{
			content.transform.localPosition = newPos;
		}
		
	}
	
	private void ResetPosition(){
		content.transform.localPosition = startPos;
	}
	
}
