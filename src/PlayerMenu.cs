/*
 * Drives the right-side panel for the player's own truck and job, redrawing it from
 * DataManager.Instance.playerData. Start wires the buttons once, and updateElement rebuilds every
 * label, sprite and button from the current player data, so each action that changes the job ends
 * by calling it. The action button either cancels the current job, through a yes/no popup whose
 * left button runs CancelJob, or opens the jobs list of the nearest city. The route to the job is
 * highlighted while the panel is enabled and cleared on disable and close, and the arrow buttons
 * hand over to the drivers menu.
 */
using System;
using UnityEngine;
using SmartLocalization;

public class PlayerMenu : DriverMenu
{
	public tk2dTextMesh companyName;
	public GameObject headquarterSprite;
	public tk2dSprite playerImage;
	
	void Start()
	{
		// Handlers are added in Start, which Unity runs once per component, so reopening the panel
		// does not subscribe them twice.
		actionButton.OnClick += ClickedActionButton;
		
		leftButton.OnClick += ClickedLeft;
		rightButton.OnClick += ClickedRight;
		closeButton.OnClick += ClickedClose;
		currentJobInfo.button.OnClick += ClickedHighlightJobRoute;
	}	
	
	protected override void Init()
	{
		base.Init();
		
		// Registers the panel under MENU_PLAYER, the state ClickedClose and the arrow handlers
		// pass to CloseMenu.
		menuState = MenuManager.MenuState.MENU_PLAYER;
		menuType = MenuBase.MenuType.RIGHTSIDE;
	}
	
	void ClickedActionButton()
	{
		PlayerData playerData = DataManager.Instance.playerData;
		
		// One button serves two actions: updateElement labels it cancel when a job exists and
		// assign otherwise, and this check picks the matching action.
		if(playerData.currentJob != null)
			ClickedCancelJobButton();
		else
			ClickedOpenJobMenu();
	}
	
	void ClickedOpenJobMenu()
	{
		// The city nearest the truck is selected before the city menu opens its jobs list.
		MapCity city = mapViewer.GetNearestMapCity(mapViewer.playerTruck.position, true);
		city.Select();
		
		((MenuManagerMain)menuManager).cityMenu.OpenJobsMenu(null);
	}

	void ClickedCancelJobButton()
	{
		PlayerData data = DataManager.Instance.playerData;
		
		if(data.currentJob != null)
		{
			string message = LanguageManager.Instance.GetTextValue("Driver.CancelJobPopUp.Message");
			// Fills the localized template: {0} becomes the route, e.g. "Berlin - Hamburg", and
			// {1} the cancellation cost formatted as currency.
			message = message.Replace("{0}", data.currentJob.startCity.Name + " - " + data.currentJob.destinationCity.Name);
			message = message.Replace("{1}", SettingData.BuildCurrencyString(data.currentJob.FiendForCancel));
			menuManager.genericPopup.InitWithLeftRightButtons(LanguageManager.Instance.GetTextValue("Driver.CancelJobPopUp.Title"),
				message,
				LanguageManager.Instance.GetTextValue("Button.Yes"),
				LanguageManager.Instance.GetTextValue("Button.No"), false);
			// Only the left button, labelled Yes, runs CancelJob.
			menuManager.genericPopup.OnLeft = CancelJob;
			menuManager.OpenSubMenu(MenuManager.MenuState.POPUP_GENERIC, MenuManager.MenuState.DEFAULT);
		}
	}
	
	void CancelJob()
	{
		PlayerData data = DataManager.Instance.playerData;
		
		if(data.currentJob != null)
		{
			// Cancels and removes the job, then resets isAttached and the XP gained on the meter,
			// so nothing from the job carries over.
			data.currentJob.CancelJob(true);
			data.currentJob.RemoveJob();
			
			data.isAttached = false;
			PlayerData.ClearAccMeterGainedXp();

			// Saves right after the change, then refreshes map highlights, the status bar, all
			// menus and this panel in that order.
			DataManager.Instance.SaveCurrentGame(false);
			
			mapViewer.ClearHighlights();
			((MenuManagerMain)menuManager).statusInfo.updateElement();
			MenuBase.UpdateMenus();
			updateElement();
		}
		else
			Debug.LogError("Cant cancel job! No job to player assigned!");
	}
	
	void ClickedHighlightJobRoute()
	{
	}
	
	void ClickedLeft()
	{
		// The left arrow opens the last hired driver and the right arrow the first, so with
		// drivers A, B, C left shows C and right shows A.
		int numDrivers = DriverData.GetHiredDrivers().Count;
		
		if(numDrivers > 0)
		{
			// The player panel is closed first, and the drivers menu is given its driver before it
			// opens.
			menuManager.CloseMenu(MenuManager.MenuState.MENU_PLAYER, false);
			
			DriverMenu menus = ((MenuManagerMain)menuManager).driversMenu;
			menus.SetDriver(DriverData.GetHiredDrivers()[numDrivers - 1]);
			menuManager.OpenSubMenu(MenuManager.MenuState.MENU_DRIVER, MenuManager.MenuState.DEFAULT);
			menus.CycleDrivers(0);
		}
		else
			Debug.LogError("No Drivers to cycle through - arrows shouldnt be visible!");
	}
	
	void ClickedRight()
	{
		if(DriverData.GetHiredDrivers().Count > 0)
		{
			menuManager.CloseMenu(MenuManager.MenuState.MENU_PLAYER, false);
			
			DriverMenu menus = ((MenuManagerMain)menuManager).driversMenu;
			menus.SetDriver(DriverData.GetHiredDrivers()[0]);
			menuManager.OpenSubMenu(MenuManager.MenuState.MENU_DRIVER, MenuManager.MenuState.DEFAULT);
			menus.CycleDrivers(0);
		}
		else
			Debug.LogError("No Drivers to cycle through - arrows shouldnt be visible!");
	}
	
	void ClickedClose()
	{
		menuManager.CloseMenu(menuState, false);
	}
	
	void OnEnable()
	{
		// Highlighting is tied to enable and disable, so the route shows only while the panel is
		// active.
		HighlightRoute();
	}
	
	void OnDisable()
	{
		mapViewer.ClearHighlights();
	}
	
	void HighlightRoute()
	{
		PlayerData data = DataManager.Instance.playerData;
		
		// Nothing is highlighted without a job, once the job is COMPLETED, or while
		// toggledRouteHighlight is set.
		if(data.currentJob != null && !toggledRouteHighlight && data.currentJob.jobState != JobData.JobState.COMPLETED)
		{
			// While the job is only ACCEPTED, the truck still has to reach the pickup, so the
			// target is the start city; in any later state it is the destination.
			CityData destinationCity = data.currentJob.jobState == JobData.JobState.ACCEPTED ? data.currentJob.startCity : data.currentJob.destinationCity;
			
			NTRoadInfo roadInfo = NTNodeDatabaseManager.Inst.RoadsFetched[data.truckRoadPos.roadIndex];
			
			// The truck's lane direction is passed as 1 or -1 with its position on the road; the
			// returned index n picks the spline node whose ID starts the highlighted route.
			int n = roadInfo.spline.GetPassedByNodeIndex(data.truckRoadPos.tPosition, roadInfo.GetDirection(data.truckRoadPos.lane)== true ? 1f : -1f);
			NTNodeInfo nodeInfo = roadInfo.SplineNodeIndexes[n].Second;
			
			Debug.Log ("Spline index: "+ n);
			
			mapViewer.HighlightRoute(nodeInfo.ID, destinationCity);
		}
	}
	
	public override void Open ()
	{
		// Open starts the truck blinking and Close stops it and clears highlights, so the two must
		// stay paired.
		mapViewer.playerTruck.Blink();
		OpenBase();
	}
	
	public override void Close()
	{
		base.Close();
			
		mapViewer.playerTruck.StopBlinking();
		mapViewer.ClearHighlights();
	}
	
	public override void updateElement()
	{
		mapViewer.FocusTruck();
		mapViewer.playerTruck.SetToFG();
		
		// The arrows appear only when at least one driver is hired.
		bool cycleButtonsActive = DriverData.GetHiredDrivers().Count > 0 ? true : false;
		leftButton.gameObject.SetActive(cycleButtonsActive);
		rightButton.gameObject.SetActive(cycleButtonsActive);
		
		PlayerData data = DataManager.Instance.playerData;
		
		// The player is shown by a truck preview sprite instead of the portrait, e.g.
		// previewResource "x" gives sprite "preview_x".
		profilePic.gameObject.SetActive(false);
		
		playerImage.SetSprite("preview_" + data.selectedTruck.previewResource);
		
		driverName.text = data.name;
		companyName.text = data.company;
		
		// The company name is shown only once the tutorial is COMPLETE; otherwise it is blank.
		companyName.text = data.tutorialState == PlayerData.TutorialState.COMPLETE ? data.company : string.Empty;
		
		if(data.headquarter != null)
		{
			homeGarage.text = data.headquarter.city.Name;
		}
		else
		{
			homeGarage.text = string.Empty;
		}
		
		currentLevel.text = data.level.ToString();
		// Progress is experience divided by the XP needed for the current level, read at index
		// level-1; e.g. 300 of 1000 gives 0.3, and at level 10 the bar is set full.
		float xpProgress = (float)DataManager.Instance.playerData.experience / (float)Props.GD_LEVELUP_XP[DataManager.Instance.playerData.level-1];
		
		if(DataManager.Instance.playerData.level == 10)
		{
			progressBar.SetValue(1.0f);
		}
		else
		{
			progressBar.SetValue(xpProgress);
		}
		
		// The current job card appears only after the tutorial is complete.
		if(data.currentJob != null && data.tutorialState == PlayerData.TutorialState.COMPLETE)
		{
			currentJobContainer.gameObject.SetActive(true);
			currentJobTitle.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Driver.JobTitle.CurrentJob");
			currentJobInfo.gameObject.SetActive(true);
			currentJobInfo.Init(0, data.currentJob);
			currentJobInfo.enabled = false;
			currentJobSummary.gameObject.SetActive(false);
		}
		else
			currentJobContainer.gameObject.SetActive(false);
		
		#region Status Display
		// There are three cases: a job during the tutorial shows busy text and the big truck icon
		// with no button, a job after it adds the busy sprite and a cancel button showing its
		// cost, and no job shows idle text with the assign-job button.
		actionButton.gameObject.SetActive(false);
		
		statusSpriteBusy.gameObject.SetActive(false);
		statusSpriteIdle.gameObject.SetActive(false);
		if(data.currentJob != null && data.tutorialState != PlayerData.TutorialState.COMPLETE)
		{
			statusName.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Player.State.Busy");
			statusSprite.SetSprite("truck_icon_big");
			
			string busyText = SmartLocalization.LanguageManager.Instance.GetTextValue("Player.State.BusyText");
			// Placeholders are {0} cargo, {1} start city and {2} destination city.
			busyText = busyText.Replace("{0}", data.currentJob.cargo.Name);
			busyText = busyText.Replace("{1}", data.currentJob.startCity.Name);
			busyText = busyText.Replace("{2}", data.currentJob.destinationCity.Name);
			statusDescription.text = busyText;
		}
		else if(data.currentJob != null)
		{
			statusName.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Player.State.Busy");
			statusSprite.SetSprite("transparent");
			statusSpriteBusy.gameObject.SetActive(true);
			
			string busyText = SmartLocalization.LanguageManager.Instance.GetTextValue("Player.State.BusyText");
			busyText = busyText.Replace("{0}", data.currentJob.cargo.Name);
			busyText = busyText.Replace("{1}", data.currentJob.startCity.Name);
			busyText = busyText.Replace("{2}", data.currentJob.destinationCity.Name);
			statusDescription.text = busyText;
			
			if(data.tutorialState == PlayerData.TutorialState.COMPLETE)
			{
				actionLabel.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Driver.ButtonCancelJob");
				actionPriceLabel.text = SettingData.BuildCurrencyString(data.currentJob.FiendForCancel);
				actionButton.gameObject.SetActive(true);
			}
		}
		else
		{
			statusSprite.SetSprite("transparent");
			statusSpriteIdle.gameObject.SetActive(true);
			statusSpriteIdle.SetSprite("idle_icon_big");
			statusName.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Player.State.Idle");
			statusDescription.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Player.State.IdleText");
			actionLabel.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Driver.ButtonAssignJob");
			actionPriceLabel.text =  string.Empty;
			actionButton.gameObject.SetActive(true);
		}
		#endregion

    }
}
