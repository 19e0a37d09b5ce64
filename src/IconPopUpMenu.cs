/*
 * A popup showing a headline, a message and one, two or three icons with captions. Each layout has
 * its own set of background, icon and caption objects. SetIconPopup activates the set for the
 * chosen layout, hides the other sets and blanks their captions. Every Init variant clears OnNext
 * and OnClose, so callers must assign their callbacks after calling it. Closing, by button or by
 * the Android back key while this popup is the active state, calls OnNext after the menu closes.
 */
using UnityEngine;

public class IconPopUpMenu : PopupMenu {
	
	public delegate void PopupCallback();
	public PopupCallback OnNext;
	
	public tk2dTextMesh headlineLabel;
	public tk2dTextMesh messageText;
	
	public MeshRenderer centerBG;
	public MeshRenderer leftBG;
	public MeshRenderer rightBG;
	
	public MeshRenderer allCenterBG;
	public MeshRenderer allLeftBG;
	public MeshRenderer allRightBG;
	
	public tk2dSprite centerIcon;
	public tk2dSprite leftIcon;
	public tk2dSprite rightIcon;
	
	public tk2dSprite allCenterIcon;
	public tk2dSprite allLeftIcon;
	public tk2dSprite allRightIcon;
	
	//text below icon
	public tk2dTextMesh centerIconText;
	public tk2dTextMesh leftIconText;
	public tk2dTextMesh rightIconText;
	
	public tk2dTextMesh allCenterIconText;
	public tk2dTextMesh allLeftIconText;
	public tk2dTextMesh allRightIconText;
	
	public enum IconConfig {ICON_CENTER, ICON_LEFTRIGHT, ICON_ALL};
	
	protected override void Init () {
		// menuState is set before base.Init runs, which is the reverse of the other menus.
		menuState = MenuManager.MenuState.POPUP_ICON;	
		base.Init();
	}
	
	// Update is called once per frame
	void Update () {
		
		if(MenuBase.IsAndroidBackButtonPressed() && menuManager.state == menuState)
		{
			ClickedClose();
		}
	}

	override public void ClickedClose(){
		
		// The menu is closed before OnNext runs, so a callback that opens another popup starts
		// from a closed state.
		menuManager.CloseMenu(menuState, false);
		if(OnNext != null)
			OnNext();
	}
	
	public void InitWithCenterIcon(string headline,string message,string iconSprite,string iconText, bool useButtonBG = true, bool popupColliderEnabled = true, string iconBG = "button_round_normal"){
		SetIconPopup(headline,message,IconConfig.ICON_CENTER,new string[] { iconSprite },new string[] {iconText}, useButtonBG, iconBG, popupColliderEnabled);
	}
	
	
	public void InitWithLeftRightIcons(string headline,string message,string iconLeftSprite,string iconLeftText,string iconRightSprite,string iconRightText, bool useButtonBG = true, bool popupColliderEnabled = true, string iconBG = "button_round_normal"){
		SetIconPopup(headline,message,IconConfig.ICON_LEFTRIGHT,new string[] { iconLeftSprite, iconRightSprite },new string[] { iconLeftText, iconRightText }, useButtonBG, iconBG, popupColliderEnabled);
	}
	
	
	public void InitWithAllIcons(string headline, string message,string iconLeftSprite,string iconLeftText,string iconCenterSprite,string iconCenterText,string iconRightSprite,string iconRightText, bool useButtonBG = true, bool popupColliderEnabled = true, string iconBG = "button_round_normal"){
		SetIconPopup(headline,message,IconConfig.ICON_ALL,new string[] { iconLeftSprite, iconCenterSprite, iconRightSprite },new string[] { iconLeftText, iconCenterText, iconRightText }, useButtonBG, iconBG, popupColliderEnabled);
	}
	
	/// <summary>
	/// iconSprites and iconTexts are indexed by layout. The center layout uses [0]. Left/right uses
	/// [0] for left and [1] for right. All three uses left, center, right as [0], [1], [2], so it
	/// needs three entries in each array.
	/// </summary>
	private void SetIconPopup(string headline,string message,IconConfig configType,string[] iconSprites,string[] iconTexts, bool useButtonBG, string iconBG, bool popupColliderEnabled = true)
	{
		OnNext = null;
		OnClose = null;
		
		headlineLabel.text = headline;
		messageText.text = message;
		// useButtonBG only toggles the background renderers. Which layout's objects are active is
		// decided separately, in the switch below.
		centerBG.enabled = useButtonBG;
		leftBG.enabled = useButtonBG;
		rightBG.enabled = useButtonBG;
		allCenterBG.enabled = useButtonBG;
		allLeftBG.enabled = useButtonBG;
		allRightBG.enabled = useButtonBG;
		
		// popupCollider may be unset on some prefabs, hence the null check.
		if(popupCollider != null)
			popupCollider.gameObject.SetActive(popupColliderEnabled);
		
		switch (configType) {
		case IconConfig.ICON_CENTER:
			// Only the background objects that are shown get the iconBG sprite. Hidden ones keep
			// whatever sprite they had.
			centerBG.GetComponent<tk2dSprite>().SetSprite(iconBG);
			centerBG.gameObject.SetActive(true);
			centerIcon.SetSprite(iconSprites[0]);
			centerIconText.text = iconTexts[0];
			
			leftBG.gameObject.SetActive(false);
			rightBG.gameObject.SetActive(false);
			
			leftIconText.text = string.Empty;
			rightIconText.text = string.Empty;
			
			allLeftBG.gameObject.SetActive(false);
			allRightBG.gameObject.SetActive(false);
			allCenterBG.gameObject.SetActive(false);
			
			allLeftIconText.text = string.Empty;
			allRightIconText.text = string.Empty;
			allCenterIconText.text = string.Empty;
			break;
			
		case IconConfig.ICON_LEFTRIGHT:
			centerBG.gameObject.SetActive(false);
			centerIconText.text = string.Empty;
			
			leftBG.GetComponent<tk2dSprite>().SetSprite(iconBG);
			leftBG.gameObject.SetActive(true);
			leftIcon.SetSprite(iconSprites[0]);
			leftIconText.text = iconTexts[0];
			
			rightBG.GetComponent<tk2dSprite>().SetSprite(iconBG);
			rightBG.gameObject.SetActive(true);
			rightIcon.SetSprite(iconSprites[1]);
			rightIconText.text = iconTexts[1];
			
			allLeftBG.gameObject.SetActive(false);
			allRightBG.gameObject.SetActive(false);
			allCenterBG.gameObject.SetActive(false);
			
			allLeftIconText.text = string.Empty;
			allRightIconText.text = string.Empty;
			allCenterIconText.text = string.Empty;
			break;
			
		case IconConfig.ICON_ALL:
			centerBG.gameObject.SetActive(false);
			centerIconText.text = string.Empty;
			
			leftBG.gameObject.SetActive(false);
			leftIconText.text = string.Empty;
			
			rightBG.gameObject.SetActive(false);
			rightIconText.text = string.Empty;
			
			allCenterBG.GetComponent<tk2dSprite>().SetSprite(iconBG);
			allCenterBG.gameObject.SetActive(true);
			// In the three-icon layout the center takes index 1, not 0.
			allCenterIcon.SetSprite(iconSprites[1]);
			allCenterIconText.text = iconTexts[1];
			
			allLeftBG.GetComponent<tk2dSprite>().SetSprite(iconBG);
			allLeftBG.gameObject.SetActive(true);
			allLeftIcon.SetSprite(iconSprites[0]);
			allLeftIconText.text = iconTexts[0];
			
			allRightBG.GetComponent<tk2dSprite>().SetSprite(iconBG);
			allRightBG.gameObject.SetActive(true);
			allRightIcon.SetSprite(iconSprites[2]);
			allRightIconText.text = iconTexts[2];
			break;
		}
		
	}
}
