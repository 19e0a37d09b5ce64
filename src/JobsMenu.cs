/*
 * Runs the right-side job list for one city. SetCity stores the city and an optional driver,
 * builds one JobListItem per available job and refreshes the buttons, and SelectJob records the
 * picked item and highlights its route. The click handlers then give that job to the player or to
 * a driver, regenerate the city's jobs and rebuild the list, which clears the selection. A
 * cooldown on regenerating jobs counts down once a real second while the menu is open, and the
 * seconds since the last Close are subtracted when it reopens. Two tutorial modes lock the map and
 * action bar and pulse only the jobs that can actually be taken.
 */
using Preloader;
using SmartLocalization;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class JobsMenu : RightSidedMenu
{
    /// <summary>
    /// Item i sits at local y = i * jobItemOffset, so with -0.6 the item at index 3 sits at -1.8.
    /// </summary>
    public float jobItemOffset = -0.6f;

    public tk2dTextMesh headlineLabel;
    public GUIButton driveMyselfButton;
    public GUIButton chooseDriverButton;
    public GUIButton generateNewJobsButton;
    public GUIButton assignToDriverButton;
    public tk2dTextMesh generateNewJobsLabel;
    public tk2dTextMesh generateNewJobsPriceLabel;
    public tk2dTextMesh assignToDriverLabel;
    public tk2dUIItem closeButton;

    public GameObject listItem;
    public Transform jobListing;

    private CityData cityData;
    /// <summary>
    /// When set, only the assign-to-driver button is shown; when null, the drive-myself and
    /// choose-driver buttons are shown instead.
    /// </summary>
    private DriverData driverData;
    /// <summary>
    /// Set by SelectJob and cleared whenever the list is rebuilt or the menu closes. The
    /// choose-driver and assign handlers need it set, and updateElement keeps their buttons
    /// disabled while it is null.
    /// </summary>
    private JobListItem selectedJobItem;
    private StatusInfo statusInfo;

    private bool modeSJobSMVNotification = false;

    private bool modeAssignJobToDriverTutorial = false;

    /// <summary>
    /// True while a RefreshNewJobCoolDown loop runs. A new loop exits at once if this flag is
    /// already true, so it must be reset before the loop is restarted.
    /// </summary>
    private bool CoolDownRefresh = false;

    void Start()
    {
        this.statusInfo = this.transform.GetComponentInChildren<StatusInfo>();
    }

    void OnEnable()
    {

    }

    protected override void Init()
    {
        base.Init();

        this.menuState     = MenuManager.MenuState.MENU_CITY_JOBS;
        this.closeButton.OnClick             += ClickedClose;
        this.driveMyselfButton.OnClick       += ClickedDrive;
        this.chooseDriverButton.OnClick      += ClickedChooseDriver;
        this.assignToDriverButton.OnClick    += ClickedAssignToDriver;
        this.generateNewJobsButton.OnClick   += ClickedGenerateJobs;

        menuType = MenuType.RIGHTSIDE;

        this.generateNewJobsPriceLabel.text = String.Empty; 
    }

    /// <summary>
    /// Going back also ends the notification tutorial, so the map area and action bar become
    /// clickable again.
    /// </summary>
    protected override void ClickBack()
    {
        base.ClickBack();
        this.ExitModeSJobSMVNotification();
    }

    private void ClickedClose()
    {
        this.selectedJobItem = null;

        this.menuManager.CloseMenu(menuState);
    }

    /// <summary>
    /// Checks in order that a job is selected, that the player's level reaches the job's experience
    /// level and that the job's trailer type is owned; each failure shows a popup instead. If a job
    /// is already running, a Yes/No popup quoting its cancellation amount asks first. Otherwise the
    /// notification tutorial ends and the job is assigned at once.
    /// </summary>
    private void ClickedDrive()
    {
        if(this.selectedJobItem == null)
        {
            Debug.LogError("Cant enter driving mode - no job selected! - disable button?");
            return;
        }
        if(DataManager.Instance.playerData.level < this.selectedJobItem.job.experienceLevel)
        {
            var popupTitle = LanguageManager.Instance.GetTextValue("Jobs.LevelRequired.Title").Replace("{0}", ""+this.selectedJobItem.job.experienceLevel);
            var popupText = LanguageManager.Instance.GetTextValue("Jobs.LevelRequired.Text").Replace("{0}", ""+this.selectedJobItem.job.experienceLevel);
            menuManager.genericPopup.InitWithCenterButton(popupTitle, popupText, LanguageManager.Instance.GetTextValue("Button.Ok"), true);
            menuManager.OpenSubMenu(MenuManager.MenuState.POPUP_GENERIC, MenuManager.MenuState.DEFAULT);
        }
        else if(!TrailerData.TrailerOwned(this.selectedJobItem.job.cargo.trailer_type))
        {
            ShowNoTrailerPopup();
        }
        else
        {
            if(DataManager.Instance.playerData.currentJob != null)
            {
                var popupText = LanguageManager.Instance.GetTextValue("Jobs.CancelCurrentJob.Text").Replace("{0}", 
                        SettingData.BuildCurrencyString(DataManager.Instance.playerData.currentJob.FiendForCancel));
                menuManager.genericPopup.InitWithLeftRightButtons(
                    LanguageManager.Instance.GetTextValue("Jobs.CancelCurrentJob.Title"), 
                    popupText, 
                    LanguageManager.Instance.GetTextValue("Button.Yes"), 
                    LanguageManager.Instance.GetTextValue("Button.No"), 
                    false
                );
                menuManager.genericPopup.OnLeft = AssignJobToPlayer;
                menuManager.OpenSubMenu(MenuManager.MenuState.POPUP_GENERIC, MenuManager.MenuState.DEFAULT);

            }
            else
            {

                if(this.modeSJobSMVNotification == true)
                {
                    this.ExitModeSJobSMVNotification();
                }

                AssignJobToPlayer();
            }
        }
    }
    
    /// <summary>
    /// Order matters here. The old job is cancelled before the new one replaces it, and the
    /// selected job is read before generateNewJobListing sets selectedJobItem to null. Only then
    /// does driving mode open.
    /// </summary>
    private void AssignJobToPlayer()
    {
        PlayerData.ClearAccMeterGainedXp();

        DataManager.Instance.playerData.isAttached = false;
        if(DataManager.Instance.playerData.currentJob != null)
        {
            DataManager.Instance.playerData.currentJob.CancelJob(true);
        }
        
        DataManager.Instance.playerData.currentJob = this.selectedJobItem.job;
        DataManager.Instance.playerData.currentJob.AcceptJob();
        this.cityData.GenerateJobs();
        this.generateNewJobListing();
        this.menuManager.OpenMenu(MenuManager.MenuState.DRIVING_MODE, true);
    }

    private void OpenTrailerShop()
    {
        menuManager.OpenSubMenu(MenuManager.MenuState.MENU_TRUCKSHOP);
    }

    /// <summary>
    /// With no hired drivers, a popup offers to drive the job yourself, and its center button runs
    /// ClickedDrive. Otherwise, after the trailer check, the drivers menu opens on the driver it
    /// last showed, or on the first hired driver, with AssignJobToDriver as its assign callback.
    /// </summary>
    private void ClickedChooseDriver()
    {
        if(DriverData.GetHiredDrivers().Count == 0)
        {
            menuManager.genericPopup.InitWithCenterButton(string.Empty, LanguageManager.Instance.GetTextValue("Jobs.PopUp.NoDriver.Text"), LanguageManager.Instance.GetTextValue("Jobs.PopUp.NoDriver.ButtonSelf"), false);
            menuManager.genericPopup.OnCenter = ClickedDrive;
            menuManager.OpenSubMenu(MenuManager.MenuState.POPUP_GENERIC, MenuManager.MenuState.DEFAULT);
        }
        else if(!TrailerData.TrailerOwned(this.selectedJobItem.job.cargo.trailer_type))
        {
            ShowNoTrailerPopup();
        }
        else
        {
            
            DriverData driverToShow = ((MenuManagerMain) menuManager).driversMenu.currentDriverData;
            if(driverToShow == null) { driverToShow = DriverData.GetHiredDrivers()[0]; }
            
            ((MenuManagerMain) menuManager).driversMenu.SetDriver(driverToShow);
            ((MenuManagerMain) menuManager).driversMenu.OnAssignJob = this.AssignJobToDriver;
            menuManager.OpenSubMenu(MenuManager.MenuState.MENU_DRIVER);
        }
    }

    /// <summary>
    /// Used in the single-driver layout. After the trailer check, it points the drivers menu at
    /// driverData with AssignJobToDriver as the callback and triggers that menu's assign button.
    /// The first-job confirmation notification is sent only once.
    /// </summary>
    private void ClickedAssignToDriver()
    {
        if(!TrailerData.TrailerOwned(this.selectedJobItem.job.cargo.trailer_type))
        {
            ShowNoTrailerPopup();
        }
        else
        {
            ((MenuManagerMain) menuManager).driversMenu.SetDriver(driverData);
            ((MenuManagerMain) menuManager).driversMenu.OnAssignJob = this.AssignJobToDriver;
            ((MenuManagerMain) menuManager).driversMenu.ClickedAssignJobButton();
            
            if(Notifications.AlreadyDoneAssignDriverFirstJobConfirmation == false)
            {
                Notifications.AssignDriverFirstJobConfirmation();
            }
            
            if(this.modeAssignJobToDriverTutorial == true)
            {
                this.ExitModeAssignJobToDriverTutorial();
            }
        }
    }

    /// <summary>
    /// Gives the selected job to the driver, regenerates and rebuilds the list, and refreshes that
    /// driver's marker on the map; with no selection it only logs.
    /// </summary>
    private void AssignJobToDriver(DriverData driver)
    {
        if(this.selectedJobItem != null)
        {
            driver.AssignJob(this.selectedJobItem.job);
            cityData.GenerateJobs();
            this.generateNewJobListing();
            var mapDriver = this.mapViewer.GetMapDriver(driver);
            mapDriver.updateElement();
        }
        else
        {
            Debug.LogError("Trying to assign a job to driver but there is no Job selected!");
        }
    }

    /// <summary>
    /// Runs only when the cooldown is zero or below. CoolDownRefresh is cleared before the restart,
    /// because a loop stopped mid-run leaves it true and the new loop would then exit at once.
    /// Active tutorial modes are exited and re-entered so the pulses are recomputed for the new job
    /// items.
    /// </summary>
    private void ClickedGenerateJobs()
    {
        if(DataManager.Instance.playerData.newJobCoolDown <= 0)
        {
            cityData.GenerateJobs();
            this.generateNewJobListing();
            ((MenuManagerMain) menuManager).statusInfo.updateElement();
            MenuBase.UpdateMenus();

            // Example: starting from 9, the wait label shows 8 down to 1, one step each second,
            // and the next tick stores 0 and restores the new-jobs label.
            DataManager.Instance.playerData.newJobCoolDown = 9;
            CoolDownRefresh        = false;
            
            this.StopCoroutine("RefreshNewJobCoolDown");
            this.StartCoroutine("RefreshNewJobCoolDown");
            
            if(this.modeAssignJobToDriverTutorial == true)
            {
                this.ExitModeAssignJobToDriverTutorial();
                this.EnterModeAssignJobToDriverTutorial();
            }
            if(this.modeSJobSMVNotification == true)
            {
                this.ExitModeSJobSMVNotification();
                this.EnterModeSJobSMVNotification();
            }

            this.updateElement();
        }
    }

    private void CheckMoneyGenerateJobs()
    {
        if(PlayerData.HasMoney(Props.GD_JOB_GENERATE_NEW_JOBS_FEE) == false)
        {
            this.generateNewJobsButton.enabled = false;
        }
        else
        {
            this.generateNewJobsButton.enabled = true;
        }
    }
    
    /// <summary>
    /// Names the missing trailer by its short name; the center button opens the truck shop.
    /// </summary>
    private void ShowNoTrailerPopup()
    {
        var popupTitle = LanguageManager.Instance.GetTextValue("Jobs.NoTrailer.Title");
        var popupText  = LanguageManager.Instance.GetTextValue("Jobs.NoTrailer.Text").Replace("{0}", TrailerData.GetByType(selectedJobItem.job.cargo.trailer_type, false).shortName);
        menuManager.genericPopup.InitWithCenterButton(popupTitle, popupText, LanguageManager.Instance.GetTextValue("Jobs.NoTrailer.Button"), true);
        menuManager.genericPopup.OnCenter = OpenTrailerShop;
        menuManager.OpenSubMenu(MenuManager.MenuState.POPUP_GENERIC, MenuManager.MenuState.DEFAULT);
    }

    /// <summary>
    /// Passing a driver switches to the single-driver layout; with null, the player's layout is
    /// used.
    /// </summary>
    public void SetCity(CityData cityData, DriverData driverData = null)
    {
        this.cityData    = cityData;
        this.driverData  = driverData;

        this.headlineLabel.text = LanguageManager.Instance.GetTextValue("Jobs.InCity").Replace("%s", this.cityData.Name);
        this.headlineLabel.Commit();

        this.generateNewJobListing();
        this.updateElement();
    }

    /// <summary>
    /// While a tutorial mode is on and the newly picked job can't be taken, the pulse on the action
    /// button is stopped. updateElement then enables the button and restarts the pulse only when
    /// the job is allowed.
    /// </summary>
    public void SelectJob(JobListItem jobItem)
    {
        if(this.selectedJobItem != null)
        {
            this.selectedJobItem.Deselect();
            
            if(this.modeSJobSMVNotification == true && CanPlayerDriveJob(jobItem) == false)
            {
                this.driveMyselfButton.GetComponent<ButtonPulsar>().StopPulse(false);
            }
            else if(this.modeAssignJobToDriverTutorial == true && CanDriverTakeJob(jobItem) == false)
            {
                this.assignToDriverButton.GetComponent<ButtonPulsar>().StopPulse(false);
            }
        }

        this.selectedJobItem = jobItem;
        this.selectedJobItem.Select();
        this.HighlightRoute();
        this.updateElement();
    }

    public void HighlightRoute()
    {
        ((MenuManagerMain) menuManager).mapViewer.HighlightJob(this.selectedJobItem.job.startCity, this.selectedJobItem.job.destinationCity);
    }

    /// <summary>
    /// The selection and highlights are cleared because the old items are destroyed.
    /// DestroyImmediate is needed for this while loop: Destroy is deferred to the end of the frame,
    /// so childCount would never drop and the loop would never end.
    /// </summary>
    private void generateNewJobListing()
    {
        this.selectedJobItem = null;
        ((MenuManagerMain) menuManager).mapViewer.ClearHighlights();

        while (jobListing.childCount > 0)
        {
            DestroyImmediate(jobListing.GetChild(0).gameObject);
        }
        for(var i = 0; i < cityData.availableJobs.Count; i++)
        {
            this.instantiateJobListItem(i, cityData.availableJobs[i]);
        }
    }

    private void replaceJobOnList(JobListItem jobItem)
    {
        this.selectedJobItem = null;
        ((MenuManagerMain) menuManager).mapViewer.ClearHighlights();

        var index = jobItem.index;
        cityData.GenerateJobWithIndex(index);
        DestroyImmediate(jobItem.gameObject);
        this.instantiateJobListItem(index, cityData.availableJobs[index]);
        this.updateElement();
    }

    private void instantiateJobListItem(int index, JobData job)
    {
        var offset = index * this.jobItemOffset;

        var go = (GameObject) Instantiate(listItem, Vector3.zero, new Quaternion());
        go.transform.parent         = jobListing;
        go.transform.localPosition  = new Vector3(0, offset, 0);
        go.GetComponent<JobListItem>().Init(index, job);
    }

    /// <summary>
    /// Picks one of two layouts. With a driver, the assign button is enabled once a job is
    /// selected; in the driver tutorial it is enabled only if CanDriverTakeJob passes, and then it
    /// pulses. Without a driver, drive-myself is enabled once a job is selected, but in the
    /// notification tutorial only if CanPlayerDriveJob passes. Choose-driver is enabled only when a
    /// job is selected and at least one driver is hired.
    /// </summary>
    public override void updateElement()
    {
        base.updateElement();
        this.headlineLabel.text = LanguageManager.Instance.GetTextValue("Jobs.InCity").Replace("{0}", this.cityData.Name);
        this.headlineLabel.Commit();

        if (driverData != null)
        {
            this.assignToDriverButton.gameObject.SetActive(true);
            this.assignToDriverLabel.text = LanguageManager.Instance.GetTextValue("Jobs.ButtonAssignToDriver").Replace("{0}", driverData.Name);
            this.driveMyselfButton.gameObject.SetActive(false);
            this.chooseDriverButton.gameObject.SetActive(false);
            
            if(this.selectedJobItem == null)
            {
                this.assignToDriverButton.enabled = false;
            }
            else if(this.modeAssignJobToDriverTutorial == true)
            {
                if(this.CanDriverTakeJob(this.selectedJobItem))
                {
                    this.assignToDriverButton.enabled = true;
                    this.assignToDriverButton.GetComponent<ButtonPulsar>().StartPulse();
                }
                else
                {
                    this.assignToDriverButton.enabled = false;
                }
            }
            else
            {
                this.assignToDriverButton.enabled = true;
            }
        }
        else
        {
            this.assignToDriverButton.gameObject.SetActive(false);
            this.driveMyselfButton.gameObject.SetActive(true);
            this.chooseDriverButton.gameObject.SetActive(true);
            
            this.chooseDriverButton.enabled = false;
            
            if(this.selectedJobItem == null)
            {
                this.driveMyselfButton.enabled  = false;
            }
            else
            {
                this.driveMyselfButton.enabled = true;
                
                if(this.modeSJobSMVNotification == true)
                {
                    if(this.CanPlayerDriveJob(this.selectedJobItem))
                    {
                        this.driveMyselfButton.GetComponent<ButtonPulsar>().StartPulse();
                    }
                    else
                    {
                        this.driveMyselfButton.enabled = false;
                    }
                }
                if(DriverData.GetHiredDrivers().Count != 0)
                {
                    this.chooseDriverButton.enabled = true;
                }
            }
        }
    }

    /// <summary>
    /// Centres the map on the last selected city, applies the time spent away to the cooldown, then
    /// starts the countdown.
    /// </summary>
    public override void Open()
    {
        base.Open();

        mapViewer.SetCameraTarget(mapViewer.lastCitySelected.position);

        RefreshCoolDownCalcs();
        this.StartCoroutine("RefreshNewJobCoolDown");
    }

    public override void Close()
    {
        base.Close();

        ((MenuManagerMain) menuManager).mapViewer.ClearHighlights();

        // Stores the current time as whole Unix seconds; the next Open subtracts the gap from the
        // cooldown.
        DataManager.Instance.playerData.lastNewJobCoolDown = (int)(UnbiasedTime.Instance.Now().Subtract(new DateTime(1970,1,1)).TotalSeconds);
        
        this.StopCoroutine("RefreshNewJobCoolDown");
        // Reset here because stopping the coroutine mid-loop leaves the flag true.
        this.CoolDownRefresh = false;
        
    }
    
    private void OnApplicationQuit()
    {
        this.StopCoroutine("RefreshNewJobCoolDown");
    }

    /// <summary>
    /// Uses the absolute gap in seconds. Example: closing with 7 left and reopening 5 s later
    /// leaves 2; reopening 20 s later gives -13, which the first tick of the coroutine turns into
    /// 0.
    /// </summary>
    private void RefreshCoolDownCalcs()
    {
        int currentTime  = (int)(UnbiasedTime.Instance.Now().Subtract(new DateTime(1970,1,1)).TotalSeconds);
        int lastTime     = DataManager.Instance.playerData.lastNewJobCoolDown;
        
        int timeDeltaI   = Mathf.Abs(currentTime - lastTime);
        
        DataManager.Instance.playerData.newJobCoolDown -= Mathf.FloorToInt((float)timeDeltaI);
    }
    
    /// <summary>
    /// Each tick reads the stored cooldown. Above 1, it lowers the value by one and shows it in the
    /// wait label; at 1 or below, it stores 0, restores the label and ends the loop. The value is
    /// written back on every tick, so a reopened menu continues from the same point.
    /// </summary>
    private IEnumerator RefreshNewJobCoolDown()
    {
        if(this.CoolDownRefresh == false)
        {
            this.CoolDownRefresh = true;

            while(this.CoolDownRefresh == true)
            {
                var cd = DataManager.Instance.playerData.newJobCoolDown;
                
                if(cd > 1)
                {
                    cd --;
                    this.generateNewJobsLabel.text = LanguageManager.Instance.GetTextValue("Jobs.ButtonWait");
                    this.generateNewJobsLabel.text = this.generateNewJobsLabel.text.Replace("{0}", string.Format(cd.ToString()));
                }
                else
                {
                    cd = 0;
                    this.generateNewJobsLabel.text = LanguageManager.Instance.GetTextValue("Jobs.ButtonNewJobs");
                    CoolDownRefresh = false;
                }
                
                DataManager.Instance.playerData.newJobCoolDown = cd;
                yield return this.StartCoroutine(CustomTime.WaitForRealSeconds(1f));
            }
            
        }
        yield break;
    }

    /// <summary>
    /// Locks the map area and action bar and pulses every job item in the scene that the player can
    /// drive. updateElement pulses the drive button once such a job is selected.
    /// </summary>
    public void EnterModeSJobSMVNotification()
    {
        this.modeSJobSMVNotification = true;
        
        this.mapAreaButton.enabled = false;
        ((MenuManagerMain) menuManager).actionBar.SetClickable(false);
        
        var jobs = FindObjectsOfType<JobListItem>();
        foreach(var job in jobs)
        {
            if(this.CanPlayerDriveJob(job))
            {
                job.GetComponentInChildren<ButtonPulsar>().StartPulse();
            }
        }
    }
    
    public void ExitModeSJobSMVNotification()
    {
        this.modeSJobSMVNotification = false;
        
        this.mapAreaButton.enabled = true;
        ((MenuManagerMain) menuManager).actionBar.SetClickable(true);
        
        this.driveMyselfButton.GetComponent<ButtonPulsar>().StopPulse(false);
    }

    /// <summary>
    /// Works like the notification mode, but for the menu's fixed driver and the assign button.
    /// </summary>
    public void EnterModeAssignJobToDriverTutorial()
    {
        this.modeAssignJobToDriverTutorial = true;
        
        this.mapAreaButton.enabled = false;
        ((MenuManagerMain) menuManager).actionBar.SetClickable(false);
        
        var jobs = FindObjectsOfType<JobListItem>();
        foreach(var job in jobs)
        {
            if(this.CanDriverTakeJob(job))
            {
                job.GetComponentInChildren<ButtonPulsar>().StartPulse();
            }
        }
    }
    
    public void ExitModeAssignJobToDriverTutorial()
    {
        this.modeAssignJobToDriverTutorial = false;
        
        this.mapAreaButton.enabled = true;
        ((MenuManagerMain) menuManager).actionBar.SetClickable(true);
        
        this.assignToDriverButton.GetComponent<ButtonPulsar>().StopPulse(false);
    }
    
    /// <summary>
    /// A job can be done when its trailer type is owned and the required experience level is at
    /// most the player's level, or the driver's level in CanDriverTakeJob, which needs driverData
    /// to be set.
    /// </summary>
    private bool CanPlayerDriveJob(JobListItem jobListItem)
    {
        bool hasTrailer   = TrailerData.TrailerOwned(jobListItem.job.cargo.trailer_type);
        bool isHighEnough = DataManager.Instance.playerData.level >= jobListItem.job.experienceLevel;
        
        return hasTrailer && isHighEnough;
    }
    
    private bool CanDriverTakeJob(JobListItem jobListItem)
    {
        bool hasTrailer   = TrailerData.TrailerOwned(jobListItem.job.cargo.trailer_type);
        bool isHighEnough = this.driverData.experienceLevel >= jobListItem.job.experienceLevel;
        
        return hasTrailer && isHighEnough;
    }
}
