/*
 * Drives the panel shown for a selected map city, whose buttons open the city's jobs, its garage,
 * the build-garage popup or the driver or player menu. MapCity.Select hands the city over through
 * SetCity, and SetCity calls updateElement. updateElement finds a nearby truck, caches whether a
 * garage is affordable and decides which buttons are visible and enabled. The click handlers then
 * read the cached selectedCity, selectedTruck and playerBuildMoney, so SetCity has to run before a
 * button is used. The Enter/Exit tutorial methods lock or unlock the buttons and the action bar
 * while a tutorial step is active.
 */
using UnityEngine;
using Vectrosity;
using SmartLocalization;

public class CityMenu : MenuBase 
{
    public tk2dUIItem jobsButton;
    public tk2dUIItem garageButton;
    public tk2dUIItem buildGarageButton;
    public tk2dUIItem driverButton;
    public tk2dTextMesh garagePriceLabel;

    private MapCity selectedCity;
    private MapElement selectedTruck;
    
    
    private bool playerBuildMoney;

    /// <summary>
    /// The handlers are subscribed here and never removed, so each button gets one subscription per
    /// Start of this component.
    /// </summary>
    void Start()
    {
        jobsButton.OnClick += ClickedJobs;
        garageButton.OnClick += ClickedGarage;
        buildGarageButton.OnClick += ClickedBuildGarage;
        driverButton.OnClick += ClickedDrivers;
    }

    /// <summary>
    /// menuState is set before base.Init runs, so the base initialisation already sees MENU_CITY.
    /// </summary>
    protected override void Init()
    {
        menuState = MenuManager.MenuState.MENU_CITY;
        base.Init();
    }

    /// <summary>
    /// Opens the jobs list with no driver filter. While the job notification flag is unset, it also
    /// leaves the jobs tutorial mode, which makes the action bar and driver button clickable again.
    /// </summary>
    void ClickedJobs()
    {
        OpenJobsMenu(null);

        if (!Notifications.alreadyDoneJobNotification)
        {
            ExitModeTutorialGetStartedJobs();
            Notifications.JobSMVNotification();
            
        }

    }

    void ClickedGarage()
    {
        // tell the viewer, that we see our garage
        mapViewer.SetCameraTarget(selectedCity.position);

        // The garage menu gets its data before it opens. Deselect goes through MapCity.Deselect,
        // which closes MENU_CITY if that menu is on the stack, and then the garage submenu opens
        // over MENU_GAME.
        GarageData garage = GarageData.GetByCityData(selectedCity.cityData);
        ((MenuManagerMain)menuManager).garageMenu.SetGarage(garage);
        selectedCity.Deselect();
        menuManager.OpenSubMenu(MenuManager.MenuState.MENU_CITY_GARAGE, MenuManager.MenuState.MENU_GAME);

        // The first garage visit ends the driver-available tutorial mode, which re-enables the
        // jobs and driver buttons.
        if (!Notifications.alreadyDoneGarageNotification)
        {
            ExitModeTutorialDriverAvailable();
            Notifications.GarageSMVNotification();
        }
    }

    /// <summary>
    /// Three limits are checked in order: the absolute garage cap, then the level cap, then money.
    /// Only the first case that applies is acted on.
    /// </summary>
    void ClickedBuildGarage()
    {
        // Test if enough budget / budget popup
        // tell the viewer, that we see our garage
        mapViewer.SetCameraTarget(selectedCity.position);

        // This counts every entry in the garages list.
        int nonHQGarageCount = DataManager.Instance.garages.Count ;
        int lvl = DataManager.Instance.playerData.level;
        // Allowed garages for the level are the level divided by the offset plus the remainder.
        // With an offset of 5 and level 7, that is 7/5 = 1 plus 7%5 = 2, so 3 garages.
        int maxGaragesForLvl = lvl / Props.GD_GARAGE_COUNT_TO_LEVEL_OFFSET + lvl % Props.GD_GARAGE_COUNT_TO_LEVEL_OFFSET;

        
        // The test is equality, so a count above the cap falls through to the level check below.
        if (nonHQGarageCount == Props.GD_MAX_GARAGES)
        {
        	
            string max = LanguageManager.Instance.GetTextValue("Garage.MaxGarages.Text").Replace("{0}", Props.GD_MAX_GARAGES.ToString());
            menuManager.genericPopup.InitWithCenterButton(
            LanguageManager.Instance.GetTextValue("Garage.MaxGarages.Title"),
            max,
            LanguageManager.Instance.GetTextValue("Button.Ok"),
            false
        );

            menuManager.OpenSubMenu(MenuManager.MenuState.POPUP_GENERIC, MenuManager.MenuState.DEFAULT);
        } else if (nonHQGarageCount >= maxGaragesForLvl)
        {

            // The title shows the next level. The text shows the current count and count*offset+1;
            // with 2 garages and an offset of 5, that is 11.
            string titletmp = LanguageManager.Instance.GetTextValue("Garage.LevelNeededPopup.Title").Replace("{0}", (lvl +1).ToString());
            string texttmp = LanguageManager.Instance.GetTextValue("Garage.LevelNeededPopup.Text");
            texttmp = texttmp.Replace("{0}", nonHQGarageCount.ToString());
            texttmp = texttmp.Replace("{1}", (nonHQGarageCount  * Props.GD_GARAGE_COUNT_TO_LEVEL_OFFSET +1).ToString());
 
            menuManager.genericPopup.InitWithCenterButton(
                titletmp,
                texttmp,
                LanguageManager.Instance.GetTextValue("Button.Ok"),
                false
            );

            menuManager.OpenSubMenu(MenuManager.MenuState.POPUP_GENERIC, MenuManager.MenuState.DEFAULT);
        } else if (playerBuildMoney)
        {
            ((MenuManagerMain)menuManager).popupBuildGarage.SetCity(selectedCity.cityData);
            // The popup is given the city before it opens. playerBuildMoney is the value cached by
            // the last updateElement call, not a fresh money check.
            menuManager.OpenSubMenu(MenuManager.MenuState.POPUP_BUILDGARAGE, MenuManager.MenuState.DEFAULT);
        }
        else
        {
            Notifications.NotEnoughMoneyNotification();
        }

    }

    /// <summary>
    /// An element whose exact type is MapTruck opens the player menu. Any other element is cast to
    /// MapDriver and its driverData goes to the drivers menu.
    /// </summary>
    void ClickedDrivers()
    {
        selectedCity.Deselect();

        if (selectedTruck != null && selectedTruck.GetType() == typeof(MapTruck))
        {

            menuManager.OpenSubMenu(MenuManager.MenuState.MENU_PLAYER, MenuManager.MenuState.MENU_GAME);
        }
        else
        {
            
            ((MenuManagerMain)menuManager).driversMenu.SetDriver(((MapDriver)selectedTruck).driverData);
            menuManager.OpenSubMenu(MenuManager.MenuState.MENU_DRIVER, MenuManager.MenuState.MENU_GAME);

        }
        if (!Notifications.alreadyDoneDriverNotification)
        {
            Notifications.DriverSMVNotification();
        }


    }

    public void SetCity(MapCity city)
    {
        selectedCity = city;
        updateElement();
    }

    /// <summary>
    /// driverData defaults to null, which opens the jobs menu without a specific driver.
    /// </summary>
    public void OpenJobsMenu(DriverData driverData=null)
    {
        ((MenuManagerMain)menuManager).jobsMenu.SetCity(selectedCity.data, driverData);
        menuManager.OpenSubMenu(MenuManager.MenuState.MENU_CITY_JOBS, MenuManager.MenuState.DEFAULT);
    }

    /// <summary>
    /// The camera is recentred only when a city has already been set.
    /// </summary>
    public override void Open ()
    {
        base.Open ();
        if (selectedCity!=null)
        {
            mapViewer.SetCameraTarget(selectedCity.position);
        }
    }

    /// <summary>
    /// Going back leaves both tutorial modes, so the action bar becomes clickable again.
    /// </summary>
    protected override void ClickBack()
    {
        base.ClickBack();
        ExitModeTutorialGetStartedJobs();
        ExitModeTutorialDriverAvailable();
    }

    public override void updateElement()
    {
        // What buttons do i show?
        // No Garage -> buy garage
        // HQ -> no garage
        // any -> also buy / show driversign

        MapElement truck = null;
        if (selectedCity != null)
        {
            // This looks for the nearest truck within 20 map units of the city. The result
            // controls the driver button and is cached for ClickedDrivers.
            truck = mapViewer.GetNearestMapTruck(selectedCity.position, 20);
        }

        

        if (truck != null)
        {
            driverButton.gameObject.SetActive(true);
            selectedTruck = truck;
            
        }
        else
        {
            driverButton.gameObject.SetActive(false);
            selectedTruck = null;
        }

        bool hasGarage = (selectedCity != null && selectedCity.data.garage != null);

        // The result is cached so that ClickedBuildGarage can decide between the build popup and
        // the not-enough-money notification.
        playerBuildMoney = PlayerData.HasMoney(GarageData.BuildCost);

        // set button visibility
        jobsButton.gameObject.SetActive(true);
        garageButton.gameObject.SetActive(hasGarage);
        // While the garage button is shown, it is clickable only from level 3 onward and after the
        // driver-available notification is done.
        if (garageButton.gameObject.activeInHierarchy)
        {
            garageButton.GetComponent<GUIButton>().enabled = (DataManager.Instance.playerData.level >= 3 && Notifications.AlreadyDoneDriverAvailableNotification);
        }

        // Without a garage the build button is always shown. Only when the player can afford one
        // are the sprite reset and clicks gated on the garage notification. Otherwise the sprite
        // and enabled state from earlier calls stay as they were.
        if (!playerBuildMoney && !hasGarage)
        {
            buildGarageButton.gameObject.SetActive(!hasGarage);
            
        }
        
        
        else if (playerBuildMoney && !hasGarage)
        {
            buildGarageButton.GetComponent<tk2dSprite>().SetSprite("button_round_normal");
            buildGarageButton.gameObject.SetActive(!hasGarage);
            buildGarageButton.GetComponent<GUIButton>().enabled = Notifications.alreadyDoneGarageNotification;
            
        }
        else
        {
            buildGarageButton.gameObject.SetActive(false);
        }
        
        
        
    }

   
     /// <summary>
     /// Hides the menu while the city explanation is shown; the matching Exit method reopens it.
     /// </summary>
     public void EnterModeExplainCityNotification()
     {
     	
        
        Close();
     }
     public void ExitModeExplainCityNotification()
     {
     	
        
        Open();
     }

     /// <summary>
     /// Every other control is locked, and the jobs button pulses to guide the player.
     /// </summary>
     public void EnterModeTutorialGetStartedJobs()
     {
     	((MenuManagerMain)menuManager).actionBar.SetClickable(false);
        
        garageButton.GetComponent<GUIButton>().enabled = false;
        driverButton.GetComponent<GUIButton>().enabled = false;
        jobsButton.GetComponent<ButtonPulsar>().StartPulse();

        
     }
     /// <summary>
     /// Only the action bar and driver button are restored. The garage button and the jobs pulse
     /// keep their current state.
     /// </summary>
     public void ExitModeTutorialGetStartedJobs()
     {
     	((MenuManagerMain)menuManager).actionBar.SetClickable(true);
        
        
        driverButton.GetComponent<GUIButton>().enabled = true;
        
     }

     /// <summary>
     /// Only the garage button stays clickable, and it pulses.
     /// </summary>
     public void EnterModeTutorialDriverAvailable()
     {
     	((MenuManagerMain)menuManager).actionBar.SetClickable(false);
        
        garageButton.GetComponent<GUIButton>().enabled = true;
        garageButton.GetComponent<ButtonPulsar>().StartPulse();
        driverButton.GetComponent<GUIButton>().enabled = false;
        jobsButton.GetComponent<GUIButton>().enabled = false;

        
     }
     /// <summary>
     /// The jobs and driver buttons are restored, and the garage button keeps its state.
     /// </summary>
     public void ExitModeTutorialDriverAvailable()
     {
     	((MenuManagerMain)menuManager).actionBar.SetClickable(true);
        
        jobsButton.GetComponent<GUIButton>().enabled = true;
        driverButton.GetComponent<GUIButton>().enabled = true;
        
     }
}
