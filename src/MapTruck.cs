/*
 * Draws the player's truck on the map at the position stored in PlayerData, mirrors its sprite to
 * match the heading and opens the player menu when clicked. Init must run before any update,
 * because it caches PlayerData, places the element and subscribes the click handler.
 */
using UnityEngine;

public class MapTruck : MapElement 
{
	public tk2dUIItem truckButton;
	public tk2dSprite[] outlineSprites;

	private PlayerData playerData;

	//----------------------------------------------------------------------------/
	// Init
	//----------------------------------------------------------------------------/
	public void Init() 
	{
		// Cached here and read on every updateElement.
		this.playerData = DataManager.Instance.playerData;

		base.Init(playerData.truckPosition);
		truckButton.OnClick += Clicked;
		updateElement();
	}

	//----------------------------------------------------------------------------/
	// Triggers
	//----------------------------------------------------------------------------/
	void Clicked() 
	{
		// Clicks count only in the game, choose-headquarter and city states. In any other state
		// the truck ignores them.
		if ( (menuManager.state == MenuManager.MenuState.MENU_GAME) 
	    	|| (menuManager.state == MenuManager.MenuState.MENU_CHOOSE_HEADQUARTER)
			|| (menuManager.state == MenuManager.MenuState.MENU_CITY) )
		{
			Debug.LogWarning("menuManager.state != MenuManager.MenuState.MENU_GAME: "+menuManager.state);
			Debug.LogWarning("Returning at beginning of Select()!");
			Select();
		}
	}

	//----------------------------------------------------------------------------/
	// Interface
	//----------------------------------------------------------------------------/
	public override void Select()
	{
		base.Select();
		// After the base selection, the truck is drawn in front and the player submenu opens.
		SetToFG();
		(menuManager as MenuManagerMain).OpenSubMenu(MenuManager.MenuState.MENU_PLAYER);
	}
	
	public override void Deselect(){
		base.Deselect();
	}

	//----------------------------------------------------------------------------/
	// Update
	//----------------------------------------------------------------------------/
	public override void updateElement()
	{		
		SetPosition(playerData.truckPosition);
		
		// The sprite is mirrored unless the rotation lies strictly between 0 and 180. For example,
		// 90 keeps it unflipped, while 0, 180 and 270 flip it. The outline sprites get the same
		// flag so they stay aligned.
		bool fx = !(playerData.truckRotation > 0f && playerData.truckRotation < 180f);
		this.truckButton.GetComponent<tk2dSprite>().FlipX = fx;
		foreach (tk2dSprite sprite in outlineSprites)
		{
			sprite.FlipX = fx;
		}
		base.updateElement();

		// The truck is hidden, so it cannot be clicked, while the tutorial is at the profile or
		// headquarter step.
		if( DataManager.Instance.playerData.tutorialState == PlayerData.TutorialState.PROFILE ||
			DataManager.Instance.playerData.tutorialState == PlayerData.TutorialState.HEADQUARTER)
			truckButton.gameObject.SetActive(false);
		else 
			truckButton.gameObject.SetActive(true);
	}
}
