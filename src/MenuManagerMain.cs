/*
 * Maps each MenuState to the concrete menus that open when the state is entered and close when it
 * is left, on top of the state handling in MenuManager. EnterMenuState calls the base first, then
 * sets the back button, lets every concealable menu hide itself for the new state and opens the
 * matching menus. Full-screen states also close the game or city menu they cover. ExitMenuState
 * reverses this by reopening the menu underneath, and it calls the base only after its own switch.
 * Other menus reach their siblings through these public fields.
 */
using UnityEngine;
using System.Collections.Generic;
using SmartLocalization;

public class MenuManagerMain : MenuManager
{
	// Concealable Menus only Public for inspector.
	public List<MenuBase> concealableMenus;
	public ActionBar actionBar;
	public MenuTitle titleMenu;
	public MenuLicense licenseMenu;
	public IntroductionPopupMenu introductionMenu;
	public MenuNewProfile newProfileMenu;
	public MenuSettings settingsMenu;
	public MenuCredits credits;
	public JobsMenu jobsMenu;
	public PopupRateUs rateUsPopup;
	public HelperText helperText;
	public MapInteractionButton mapInteractionButton;
	public GameMenu gameMenu;
	public CityMenu cityMenu;
	public PopupBuildGarage popupBuildGarage;
	public GarageMenu garageMenu;
	public CompanyOverviewMenu companyOverviewMenu;
	public TruckTrailerShopMenu_wip truckTrailerShopMenu;
	public TruckTrailerDetailMenu truckTrailerDetailMenu;
	public DriverSelectMenu driverSelectMenu;
	public HireDriverMenu hireDriverMenu;
	public DriverMenu driversMenu;
	public PlayerMenu playerMenu;
	public MapMenu mapViewer;
	public MainMenu mainMenu;
	public ShopMenu shopMenu;
	public StatusInfo statusInfo;
	public JobCompletedPopup jobSummaryPopup;
	public BuyTruckPopup buyTruck;
	
	protected override void Start()
	{
		base.Start();
		// The back button starts hidden until a state other than MENU_GAME is entered.
		actionBar.SetBackButtonActive(false);
	}

	private void OnEnable() 
	{
		// Quality level index 3 is applied each time the manager is enabled.
		QualitySettings.SetQualityLevel(3);
	}

	// Hooks
	protected override void EnterMenuState(MenuState menuState, bool directCall = true)
	{
        base.EnterMenuState(menuState, directCall);

		// The back button is shown in every state except MENU_GAME.
		bool visible = !(menuState == MenuState.MENU_GAME);
		actionBar.SetBackButtonActive(visible);

		foreach (MenuBase menu in concealableMenus)
		{
			menu.HideOnState(menuState);
		}

		switch (menuState)
		{
			// Main Menus: only one may be open at a time
			case MenuState.MENU_TITLE:
				titleMenu.Open();
				// The license menu opens as a submenu on top of the title, and leaving the title
				// closes it as well.
				OpenSubMenu(MenuState.MENU_LICENSE);
				break;

			case MenuState.MENU_LICENSE:
				licenseMenu.Open();
				break;

			case MenuState.MENU_INTRODUCTION:
				introductionMenu.Open();
				break;

			case MenuState.MENU_SETTINGS:
				settingsMenu.Open();
				break;

			case MenuState.MENU_CHOOSE_HEADQUARTER:
				helperText.OpenWithMessage(LanguageManager.Instance.GetTextValue("Menu.Headquarter.HelperText"));
				// The action bar is hidden while the headquarter is chosen and shown again by the
				// new-profile and game states.
				actionBar.gameObject.SetActive(false);
				mapViewer.UpdateMap ();
				break;

			case MenuState.MENU_NEW_PROFILE:
				newProfileMenu.Open();
				actionBar.gameObject.SetActive(true);
				break;


			case MenuState.MENU_GAME:
				AnalyticsIntegration.PushScreen ("Game Menu");
				actionBar.gameObject.SetActive(true);
				gameMenu.Open();
				statusInfo.Open();
				mapViewer.reHighlightPlayerRoute = true;
				// The camera jumps to the truck only when directCall is true. If the current job
				// is already marked COMPLETED, the job summary popup opens on top.
				if (directCall) mapViewer.FocusTruck();

				JobData d = DataManager.Instance.playerData.currentJob;
				if (d != null && d.jobState == JobData.JobState.COMPLETED) 
				{
					jobSummaryPopup.InitWithJob(d);
					OpenSubMenu(MenuState.POPUP_JOB_SUMMARY);
				}
			break;

			case MenuState.MENU_MAIN_MENU:
				mainMenu.Open();
				gameMenu.Close();
			break;
			
			case MenuState.MENU_CITY:
				cityMenu.Open();
				break;
			
			case MenuState.POPUP_BUILDGARAGE:
				popupBuildGarage.Open();
				break;
			
			case MenuState.MENU_CITY_GARAGE:
				gameMenu.Close();
				cityMenu.Close();
				garageMenu.Open();
				break;

			case MenuState.MENU_CITY_GARAGE_MOVE:
				garageMenu.Close();
				helperText.OpenWithMessage("Choose a new City for garage");
				break;

			case MenuState.MENU_TRUCKSHOP:
				AnalyticsIntegration.PushScreen ("Truck & Trailer Shop");
				truckTrailerShopMenu.Open();
				break;

			case MenuState.MENU_TRUCKSHOP_DETAIL:
				truckTrailerDetailMenu.Open();
				truckTrailerShopMenu.Close();
				break;

			case MenuState.MENU_HIRE_DRIVER:
				garageMenu.Close();
				driverSelectMenu.Open();
				break;
			
			case MenuState.MENU_CITY_JOBS:
				gameMenu.Close();
				cityMenu.Close();
				jobsMenu.Open();
				break;

			case MenuState.MENU_COMPANY:
				companyOverviewMenu.Open();
				break;


            case MenuState.MENU_CREDITS:
                AnalyticsIntegration.PushScreen ("Game Credits");
                credits.Open();
                break;

			case MenuState.MENU_DRIVER:
				gameMenu.Close();
				// The jobs menu and player menu are closed only if their states are in the stack.
				if (menuStates.Contains(MenuState.MENU_CITY_JOBS)) jobsMenu.Close();
				if (menuStates.Contains(MenuState.MENU_PLAYER)) playerMenu.Close();

				driversMenu.Open();
				break;
			
			case MenuState.MENU_PLAYER:
				gameMenu.Close();

				playerMenu.Open();
				break;

			// Child Menus: multiple may be open at a time
			case MenuState.POPUP_JOB_SUMMARY:
				jobSummaryPopup.Open();
				break;

			case MenuState.POPUP_BUYTRUCK:
				buyTruck.Open ();
				break;

			case MenuState.POPUP_GENERIC:
				genericPopup.Open();
				break;
			
			case MenuState.POPUP_ICON:
				iconPopUp.Open();
				break;

			case MenuState.POPUP_PROGRESS:
				// The action bar stops taking clicks while the progress popup is open, and leaving
				// the state restores it.
				actionBar.SetClickable(false);
				progressPopup.Open();
				break;

			case MenuState.MENU_SHOP:
                AnalyticsIntegration.PushScreen ("Bank Shop");
				shopMenu.Open();
				this.cityMenu.Close();
				this.gameMenu.Close();
				break;

			case MenuState.POPUP_RATE_US:
				rateUsPopup.Open();
				break;

			case MenuState.DRIVING_MODE:
        AnalyticsIntegration.PushScreen ("Driving Mode");
        loadingScreen.Open();
        LoadingManager.Instance.LoadDrivingMode();
        break;

      default:
				// Unlisted states only log here. ExitMenuState has no fallback and passes them
				// straight to the base.
				Debug.Log("unknown menu state: " + menuState);
			break;
		}
	}

	protected override void ExitMenuState(MenuState menuState)
	{
		switch (menuState)
		{
		case MenuState.MENU_TITLE:
			CloseMenu(MenuState.MENU_LICENSE, false);
			titleMenu.Close();
			break;

		case MenuState.MENU_LICENSE:
			licenseMenu.Close();
			break;
		
		case MenuState.MENU_INTRODUCTION:
			introductionMenu.Close();
			break;

		case MenuState.MENU_SETTINGS:
			settingsMenu.Close();
			break;

		case MenuState.MENU_CHOOSE_HEADQUARTER:
			helperText.Close();
			break;
		
		case MenuState.MENU_NEW_PROFILE:
			newProfileMenu.Close();
			break;


		// Leaving a state reopens what it covered: the game menu for most full-screen menus, and
		// the garage menu after garage move or driver hire.
		case MenuState.MENU_GAME:
			gameMenu.Open();
			mapViewer.UpdateMap ();
			break;

		case MenuState.MENU_MAIN_MENU:
			mainMenu.Close();
			gameMenu.Open();
			mapViewer.UpdateMap();
			break;
		
		case MenuState.MENU_CITY:
			cityMenu.Close();
			break;
		
		case MenuState.POPUP_BUILDGARAGE:
			popupBuildGarage.Close();
			break;

		case MenuState.MENU_CITY_GARAGE:
			garageMenu.Close();
			gameMenu.Open();
			break;

		case MenuState.MENU_CITY_GARAGE_MOVE:
			helperText.Close();
			garageMenu.Open();
			break;

		case MenuState.MENU_TRUCKSHOP:
			truckTrailerShopMenu.Close();
			break;

		case MenuState.MENU_TRUCKSHOP_DETAIL:
			truckTrailerDetailMenu.Close();
			truckTrailerShopMenu.Open();
			break;

		case MenuState.MENU_HIRE_DRIVER:
			driverSelectMenu.Close();
			garageMenu.Open();
			break;
		
		case MenuState.MENU_CITY_JOBS:
			jobsMenu.Close();
			gameMenu.Open();
			break;

		case MenuState.MENU_COMPANY:
			companyOverviewMenu.Close();
			break;

		case MenuState.MENU_CREDITS:
			credits.Close();
			break;

		case MenuState.MENU_DRIVER:
			driversMenu.Close();
			// The driver menu returns to the garage if the garage state is still in the stack,
			// otherwise to the game menu.
			if (menuStates.Contains(MenuState.MENU_CITY_GARAGE)) garageMenu.Open();
			else gameMenu.Open();
		break;
		
		case MenuState.MENU_PLAYER:
			playerMenu.Close();
			gameMenu.Open();
		break;

		case MenuState.POPUP_BUYTRUCK:
			buyTruck.Close();
		break;

		case MenuState.POPUP_JOB_SUMMARY:
			jobSummaryPopup.Close();
		break;

		case MenuState.MENU_SHOP:
			shopMenu.Close();
			gameMenu.Open();
			break;
		
		case MenuState.POPUP_GENERIC:
			genericPopup.Close();
			break;
		
		case MenuState.POPUP_ICON:
			iconPopUp.Close();
			break;

		case MenuState.POPUP_PROGRESS:
			actionBar.SetClickable(true);
			progressPopup.Close();
			break;

		case MenuState.POPUP_RATE_US:
			rateUsPopup.Close();
			break;
		}

		// The base runs only after the menus for this state have been closed.
		base.ExitMenuState(menuState);
	}
}
