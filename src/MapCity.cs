/*
 * Shows one city marker on the map, bound to a CityData by Init. A click on the unlocked marker
 * calls Select. During the HEADQUARTER tutorial state, Select offers the city as the headquarter
 * choice; otherwise it hands the city to the city menu and runs the headquarter tutorial steps.
 * Deselect hides the marker and closes the city menu. updateElement picks the marker from the
 * tutorial state, the unlock flag and garage ownership, and updateLOD shows the label when zoomed
 * in or selected. FixedUpdate hides labels while the main menu or truck shop is the current state.
 */
using System;
using UnityEngine;
using Unity;
using SmartLocalization;

public class MapCity : MapElement
{
    // keep this public for easy replacement later
    public GameObject headquarterBubble;
    public tk2dSlicedSprite headquarterPicture;
    public tk2dUIItem chooseHeadquarterButton;
    public tk2dTextMesh headquarterLabel;
    public tk2dTextMesh headquarterDescr;
    public GameObject citySelectMarker;

    public tk2dTextMesh label;
    public tk2dTextMesh[] labelOutlines;
    public tk2dUIItem stateUnlocked;
    public GameObject stateLocked;
    public GameObject mapPin;

    public CityData cityData;

    private bool showMapPin = false;

    /// <summary>
    /// Init has to run before the marker is used. MapElement.Init scales the position by
    /// MapMenu.MAPSCALE. The GameObject is renamed, the labels are filled, and the bubble and
    /// selection marker are hidden.
    /// </summary>
    public void Init (CityData cityData)
    {
        this.cityData = cityData;
        
        base.Init((Vector2)this.cityData.position);

        name = this.cityData.name;
        // A null Name becomes an empty string for the main label, while the outline labels get the
        // raw Name.
        label.text = this.cityData.Name == null ? string.Empty : this.cityData.Name;
        label.Commit();

        foreach(tk2dTextMesh el in labelOutlines){
            el.text = this.cityData.Name;
        }

        headquarterLabel.text = cityData.Name;
        headquarterLabel.Commit();
        

        headquarterDescr.text = cityData.Description;
        headquarterDescr.Commit();

        headquarterBubble.SetActive(false);
        citySelectMarker.SetActive(false);

        // Each call to Init adds the handlers again, so a second Init leads to duplicate calls.
        chooseHeadquarterButton.OnClick += ClickedChooseHeadquarter;

        stateUnlocked.OnClick += Clicked;

        updateElement();
    }

    public void Clicked(){
    	// Only the game, city and headquarter-choice states select the city. In any other menu
    	// state the click is ignored.
    	if (menuManager.state==MenuManager.MenuState.MENU_GAME||
    		menuManager.state==MenuManager.MenuState.MENU_CITY||
    		menuManager.state==MenuManager.MenuState.MENU_CHOOSE_HEADQUARTER)
    	{
    		Debug.LogWarning("menuManager.state != MenuManager.MenuState.MENU_GAME: " +
                    menuManager.state);
		    Debug.LogWarning("Returning at beginning of Select()!");
    	    Select();

    	}
    }

    public void ClickedChooseHeadquarter()
    {
        MenuManagerMain mgr = (MenuManagerMain)menuManager;
        mgr.newProfileMenu.HeadQuarterKandidate = this;
        // The tutorial moves to PROFILE before Deselect runs. As a result, Deselect skips its
        // HEADQUARTER branch, and the confirm button has already been closed on the next line.
        DataManager.Instance.playerData.tutorialState = PlayerData.TutorialState.PROFILE;
        mgr.mapInteractionButton.Close();
        menuManager.OpenMenu(MenuManager.MenuState.MENU_NEW_PROFILE, true);

        Deselect();
        mapViewer.UpdateMap();
    }

    public override void Select()
    {
        // base.Select deselects the previously selected element first and then marks this one as
        // selected.
        base.Select();
		
		mapViewer.lastCitySelected=this;
        if (DataManager.Instance.playerData.tutorialState == PlayerData.TutorialState.HEADQUARTER)
        {
		
            ((MenuManagerMain)menuManager).mapInteractionButton.InitWithCenterButton(LanguageManager.Instance.GetTextValue("Button.Confirm"));
            ((MenuManagerMain)menuManager).mapInteractionButton.OnCenter = ClickedChooseHeadquarter;

            ((MenuManagerMain)menuManager).mapInteractionButton.Open();
        }
        else
        {
            ((MenuManagerMain)menuManager).cityMenu.SetCity(this);

            // The city submenu opens only from MENU_GAME. If the city menu is already open,
            // SetCity above has just refreshed it.
            if (menuManager.state == MenuManager.MenuState.MENU_GAME)
            {
                menuManager.OpenSubMenu(MenuManager.MenuState.MENU_CITY, MenuManager.MenuState.MENU_GAME);
            }
            
            // The tutorial steps run only when this city is the headquarter's city.
            if (GarageData.GetHeadquarter().city == cityData)
            {
                //generate Notification
                if (Notifications.AlreadyDoneWelcomeNotification && !Notifications.AlreadyDoneExplainMapCityNotification)
                {
                   
                    Notifications.TutorialSMVExplainMapCityNotification();
                    
                   
                   
                }
                ((MenuManagerMain)menuManager).gameMenu.ExitModeTutorialSMVSelectHeadquarter();

                // The driver-available tutorial starts in the city menu once that notification is
                // done and the garage notification is not.
                if (Notifications.AlreadyDoneDriverAvailableNotification && !Notifications.alreadyDoneGarageNotification)
                {
                    ((MenuManagerMain)menuManager).cityMenu.EnterModeTutorialDriverAvailable();
                }

            }
        }

        // The method ends by centring the camera and refreshing, so the selection marker and label
        // appear.
        mapViewer.SetCameraTarget(position);
        updateElement();
    }

    public override void Deselect()
    {
        base.Deselect();
        if (DataManager.Instance.playerData.tutorialState == PlayerData.TutorialState.HEADQUARTER)
        {
            ((MenuManagerMain)menuManager).mapInteractionButton.Close();
        }
        citySelectMarker.gameObject.SetActive(false);
		
		// MENU_CITY is closed only when it is on the menu stack, because deselecting also happens
		// outside that menu.
		if(menuManager.menuStates.Contains(MenuManager.MenuState.MENU_CITY))
		{
            menuManager.CloseMenu(MenuManager.MenuState.MENU_CITY, false);
		}
        updateElement();
    }

    /// <summary>
    /// The pin flag is stored and shown on the next updateElement, which runs right away.
    /// </summary>
    public void SetMapPin(bool val){
        showMapPin = val;
        updateElement();
    }


    public CityData data { get { return cityData; } }

    public string cityname {
       get { return cityData.name; }
    }

    public int garagePrice {
        get {return cityData.garageCost; }
    }

  

    

    /// <summary>
    /// During TUTORIAL every city looks locked. During HEADQUARTER every real city shows the active
    /// marker so it can be chosen. Otherwise the marker follows the unlock flag and garage
    /// ownership.
    /// </summary>
    public override void updateElement()
    {
        if (DataManager.Instance.playerData.tutorialState == PlayerData.TutorialState.TUTORIAL)
        {
            stateUnlocked.gameObject.SetActive(false);
            stateLocked.gameObject.SetActive(true);

        }
        else if (DataManager.Instance.playerData.tutorialState == PlayerData.TutorialState.HEADQUARTER
            && cityData.isCity)
        {
            stateUnlocked.gameObject.SetActive(true);
            stateUnlocked.GetComponent<tk2dSprite>().SetSprite("map_city_active_marker");
            stateLocked.SetActive(false);
        }
        else
        {
            // The clickable marker needs both an unlocked flag and isCity. A locked city hides it
            // and, unless its ID is 2, shows stateLocked instead.
            stateUnlocked.gameObject.SetActive((cityData.unlocked) && cityData.isCity);

            if (GarageData.GetByCityData(cityData) != null)
            {
                stateUnlocked.GetComponent<tk2dSprite>().SetSprite("map_city_garage_marker");
            }
            else
            {
                stateUnlocked.GetComponent<tk2dSprite>().SetSprite("map_city_active_marker");
            }

            
            stateLocked.SetActive(( (!cityData.unlocked) || (!cityData.isCity)) && !(cityData.ID==2));
        
        }
        // The label follows selection here, but updateLOD below can show it again when zoomed in.
        citySelectMarker.SetActive(selected);
        label.gameObject.SetActive(selected);
        
        mapPin.SetActive(showMapPin);
        
        // Do LOD
        updateLOD(mapViewer.currentZoom);
    }

    protected override void updateLOD(float zoom)
    {
		// For example, at zoom 1.5 an unselected city hides its label, and at 2.0 it shows it. The
		// outline labels copy the label's active state.
		if (zoom >= 2.0f || selected)
        {
             label.gameObject.SetActive(true);
        }
        else
        {
            label.gameObject.SetActive(false);
        }        
		foreach(tk2dTextMesh el in labelOutlines){
			el.gameObject.SetActive(label.gameObject.active);
		}
    }

    /// <summary>
    /// Runs every physics step and hides the labels while the main menu or truck shop is the
    /// current state.
    /// </summary>
    void FixedUpdate(){
    	 bool isMainMenu = menuManager.state == MenuManager.MenuState.MENU_MAIN_MENU ||
    		menuManager.state == MenuManager.MenuState.MENU_TRUCKSHOP ||
    		menuManager.state == MenuManager.MenuState.MENU_TRUCKSHOP_DETAIL;
    	    		
    	if (isMainMenu){
    		label.gameObject.SetActive(false);
    		foreach(tk2dTextMesh el in labelOutlines){
    			el.gameObject.SetActive(label.gameObject.active);
    		}
    	}
    }
}
