/*
 * Static entry points that show tutorial and information popups through the main menu manager.
 * Most notification methods follow one pattern: return early when GameManager's showNotifications
 * is off, set a completion flag in DataManager's SMVTutorialPopUpsCompleted list, fill a popup
 * with localized text, attach a follow-up callback, and open the popup as a sub-menu. The flag is
 * set before the popup opens, so a one-time notice counts as done as soon as it is shown. The
 * welcome tour links its three pages through OnForw, OnPrev and OnAbort handlers and ends at the
 * headquarter selection notice.
 */
using UnityEngine;
using SmartLocalization;
using System.Collections.Generic;

public class Notifications : MonoBehaviour
{
  #region Properties
  /// <summary>
  /// A single instance is shared for the whole class lifetime, so any state it keeps between
  /// CheckForPopUp calls carries over from one call to the next.
  /// </summary>
  private static RateUsLogic rateUsLogic = new RateUsLogic();

  /// <summary>
  /// Driving mode is detected by the absence of the main menu. The popup accessors below all go
  /// through mainMenu, so they depend on it being present.
  /// </summary>
  public static bool isDrivingMode { get { return LoadingManager.Instance.mainMenu == null; } }
  public static MenuManagerMain curMenuManager { get { return LoadingManager.Instance.mainMenu; } }
  public static ProgressPopUpMenu pPopup { get { return curMenuManager.progressPopup; } }
  public static IconPopUpMenu iPopUp { get { return curMenuManager.iconPopUp; } }
  public static PopupGenericMenu gPopUp { get { return curMenuManager.genericPopup; } }

  public static MenuManagerIngame menuManager { get { return LoadingManager.Instance.drivingmodeMenu; } }
  public static MenuManagerMain mainMenu { get { return LoadingManager.Instance.mainMenu; } }
  public static GameManager gManager { get { return GameManager.Instance; } }
  public static GameplayScreen gameplayScreen { get { return gManager.gameplayScreen; } }

  public static string GetText(string key)
  {
    return LanguageManager.Instance.GetTextValue(key);
  }

  /// <summary>
  /// This list is shared with DataManager, and each property below maps a fixed index into it, so
  /// the list must reach at least index 15. Index 6 has no property; OnCloseProgress and
  /// OnCloseAchievements write it directly.
  /// </summary>
  public static List<bool> SMVProgress { get { return DataManager.Instance.SMVTutorialPopUpsCompleted; } }

  /// <summary>
  /// True when GameManager's showNotifications is off. Guarded methods then return before touching
  /// any flag, so the notice can still appear later.
  /// </summary>
  public static bool youMayNotProceed { get { return !gManager.showNotifications; } }



  public static bool AlreadyDoneExplainMapCityNotification { get { return SMVProgress[1]; } set { SMVProgress[1] = value; } }
  public static bool alreadyDoneDriverNotification { get { return SMVProgress[2]; } set { SMVProgress[2] = value; } }
  public static bool alreadyDoneJobNotification { get { return SMVProgress[3]; } set { SMVProgress[3] = value; } }
  public static bool alreadyDoneCompanyNotification { get { return SMVProgress[4]; } set { SMVProgress[4] = value; } }
  public static bool alreadyDoneGarageNotification { get { return SMVProgress[5]; } set { SMVProgress[5] = value; } }
  public static bool alreadyDoneTruckTrailerShopNotification { get { return SMVProgress[7]; } set { SMVProgress[7] = value; } }
  public static bool AlreadyDoneSelectDriverNotification { get { return SMVProgress[8]; } set { SMVProgress[8] = value; } }
  public static bool AlreadyDoneWelcomeNotification { get { return SMVProgress[0]; } set { SMVProgress[0] = value; } }
  public static bool AlreadyDoneSelectHeadquarterNotification { get { return SMVProgress[9]; } set { SMVProgress[9] = value; } }
  public static bool AlreadyDoneDriverAvailableNotification { get { return SMVProgress[10]; } set { SMVProgress[10] = value; } }
  public static bool AlreadyDoneBuySlotTutorial { get { return SMVProgress[11]; } set { SMVProgress[11] = value; } }
  public static bool AlreadyDoneSelectDriverInGarageTutorial { get { return SMVProgress[12]; } set { SMVProgress[12] = value; } }
  public static bool AlreadyDoneAssignJobTutorial { get { return SMVProgress[13]; } set { SMVProgress[13] = value; } }
  public static bool AlreadyDoneJobMenuAssignDriverTutorial { get { return SMVProgress[14]; } set { SMVProgress[14] = value; } }
  public static bool AlreadyDoneAssignDriverFirstJobConfirmation { get { return SMVProgress[15]; } set { SMVProgress[15] = value; } }
  #endregion


  #region Methods extern

  public static void DriverSMVNotification()
  {
    if (youMayNotProceed) { return; }
    alreadyDoneDriverNotification = true;
    gPopUp.InitWithCenterButton(GetText("Notification.Driver.Headline"), GetText("Notification.Driver.Message"), GetText("Button.Ok"), false);
    curMenuManager.OpenSubMenu(MenuManager.MenuState.POPUP_GENERIC, MenuManager.MenuState.DEFAULT);
  }

  public static void SelectDriverSMVNotification()
  {
    if (youMayNotProceed) { return; }
    AlreadyDoneSelectDriverNotification = true;
    gPopUp.InitWithCenterButton(GetText("Notification.DriverSelect.Title"), GetText("Notification.DriverSelect.Message"), GetText("Button.Ok"), false);
    // Once the OK popup closes, the driver select menu switches into its tutorial mode.
    gPopUp.OnClose = curMenuManager.driverSelectMenu.EnterModeChooseDriverTutorial;
    curMenuManager.OpenSubMenu(MenuManager.MenuState.POPUP_GENERIC, MenuManager.MenuState.DEFAULT);
  }

  public static void GarageSMVNotification()
  {
    if (youMayNotProceed) { return; }
    alreadyDoneGarageNotification = true;
    gPopUp.InitWithCenterButton(GetText("Notification.Garage.Headline"), GetText("Notification.Garage.Message"), GetText("Button.Ok"), false);
    gPopUp.OnClose = curMenuManager.garageMenu.EnterModeGarageTutorial;
    curMenuManager.OpenSubMenu(MenuManager.MenuState.POPUP_GENERIC, MenuManager.MenuState.DEFAULT);
  }

  public static void JobSMVNotification()
  {
    if (youMayNotProceed) { return; }
    alreadyDoneJobNotification = true;
    gPopUp.InitWithCenterButton(GetText("Notification.Job.Headline"), GetText("Notification.Job.Message"), GetText("Button.Ok"), false);
    gPopUp.OnClose = curMenuManager.jobsMenu.EnterModeSJobSMVNotification;
    curMenuManager.OpenSubMenu(MenuManager.MenuState.POPUP_GENERIC, MenuManager.MenuState.DEFAULT);
  }

  public static void CompanySMVNotification()
  {
    if (youMayNotProceed) { return; }
    alreadyDoneCompanyNotification = true;
    gPopUp.InitWithCenterButton(GetText("Notification.Company.Headline"), GetText("Notification.Company.Message"), GetText("Button.Ok"), false);
    curMenuManager.OpenSubMenu(MenuManager.MenuState.POPUP_GENERIC, MenuManager.MenuState.DEFAULT);
  }

  public static void TruckTrailerShopSMVNotification()
  {
    if (youMayNotProceed) { return; }
    alreadyDoneTruckTrailerShopNotification = true;
    gPopUp.InitWithCenterButton(GetText("Notification.TruckShop.Headline"), GetText("Notification.TruckShop.Message"), GetText("Button.Ok"), false);
    // Clears the shop menu's OnOpen handler before the popup's close handler is set, so anything
    // attached to the shop opening no longer runs.
    curMenuManager.truckTrailerShopMenu.OnOpen = null;
    gPopUp.OnClose = curMenuManager.truckTrailerShopMenu.EnterModeTruckTrailerShopSMVNotification;
    curMenuManager.OpenSubMenu(MenuManager.MenuState.POPUP_GENERIC, MenuManager.MenuState.DEFAULT);
  }

  public static void ForgotToInsertNameNotification()
  {
    if (youMayNotProceed) { return; }
    gPopUp.InitWithCenterButton(GetText("Notification.ForgotToInsertName.Headline"), GetText("Notification.ForgotToInsertName.Message"), GetText("Button.Ok"), false);
    curMenuManager.OpenSubMenu(MenuManager.MenuState.POPUP_GENERIC, MenuManager.MenuState.DEFAULT);
  }

  public static void ForceToChooseHQNotification()
  {
    if (youMayNotProceed) { return; }
    // Reuses the ForgotToInsertName headline, with the headquarter helper text as the body.
    gPopUp.InitWithCenterButton(GetText("Notification.ForgotToInsertName.Headline"), GetText("Menu.Headquarter.HelperText"), GetText("Button.Ok"), false);
    curMenuManager.OpenSubMenu(MenuManager.MenuState.POPUP_GENERIC, MenuManager.MenuState.DEFAULT);
  }

  public static void LowMoneyNotification()
  {
    if (youMayNotProceed) { return; }
    gPopUp.InitWithCenterButton(GetText("Notification.LowMoney.Headline"), GetText("Notification.LowMoney.Message"), GetText("Button.Ok"), false);
    curMenuManager.OpenSubMenu(MenuManager.MenuState.POPUP_GENERIC, MenuManager.MenuState.DEFAULT);
  }

  public static void TutorialWelcomeNotification()
  {
    // Index 0 is the same flag as AlreadyDoneWelcomeNotification, so the welcome is shown only
    // once.
    if (youMayNotProceed || SMVProgress[0]) { return; }
    SMVProgress[0] = true;
    
    pPopup.InitWithLeftRightIcons(GetText("Driving.Tutorial.SMV.Welcome.Headline"), GetText("Driving.Tutorial.SMV.Welcome.Message"),
      "main_menu", GetText("Driving.Tutorial.SMV.MainMenu"), "i_drive_icon", GetText("Driving.Tutorial.SMV.QuickDriveMenuButton"),
      1, 1, false, true, false);
    // The right icon is enlarged to 0.35 for this page, and OnCloseTutorialWelcome sets it back to
    // 0.25 when the user moves forward.
    pPopup.rightIcon[0].scale = new Vector3(0.35f, 0.35f, 1);
    pPopup.OnForw = OnCloseTutorialWelcome;
    // Uses += so the headquarter notice is added to the close handler, and only once the tutorial
    // has been completed.
    if (PlayerData.CompletedTutorial) pPopup.OnClose += TutorialSMVSelectHeadquarterNotification;
    curMenuManager.gameMenu.PulseButtons();
    curMenuManager.OpenSubMenu(MenuManager.MenuState.POPUP_PROGRESS, MenuManager.MenuState.DEFAULT);
    // The back button stays disabled while the welcome popup is open.
    curMenuManager.actionBar.SetBackButtonActive(false);
  }

  public static void OnCloseTutorialWelcome()
  {
    pPopup.rightIcon[0].scale = new Vector3(0.25f, 0.25f, 1);
  }

  /// <summary>
  /// First page of the three-page tour. Forward goes to the quick drive page, and aborting marks
  /// the tour done through index 6.
  /// </summary>
  public static void TutorialSettingsShop()
  {
    pPopup.InitWithLeftRightIcons(GetText("Driving.Tutorial.SMV.Headline"), GetText("Driving.Tutorial.SMV.First"),
      "options_t", GetText("Driving.Tutorial.SMV.OptionsMenuButton"), 
      "shop_t_white", GetText("Driving.Tutorial.SMV.ShopMenuButton"),
      1, 3, false, true, true);
    pPopup.OnForw = OnCloseSettingsShopSMV;
    curMenuManager.OpenSubMenu(MenuManager.MenuState.POPUP_PROGRESS, MenuManager.MenuState.DEFAULT);
    pPopup.OnAbort = OnCloseProgress;
  }



  public static void OnCloseSettingsShopSMV()
  {
    TutorialSMVQuickDriveTruckShopOverview();
  }

  /// <summary>
  /// Middle page of the tour. Forward goes to the achievements page and back returns to the
  /// settings and shop page.
  /// </summary>
  public static void TutorialSMVQuickDriveTruckShopOverview()
  {
    
    pPopup.InitWithAllIcons(GetText("Driving.Tutorial.SMV.Headline"), GetText("Driving.Tutorial.SMV.Second"),
      "quick_drive_t", GetText("Driving.Tutorial.SMV.QuickDriveMenuButton"), 
      "truck_shop", GetText("Driving.Tutorial.SMV.ShopMenuButton"), 
      "overview_t", GetText("Driving.Tutorial.SMV.OverviewMenuButton"), 
      2,3, true, true, true);
    pPopup.OnForw = OnCloseQuickDriveOverviewAchievements;
    pPopup.OnPrev = OnPreviousSMVSettingsShop;
    curMenuManager.OpenSubMenu(MenuManager.MenuState.POPUP_PROGRESS, MenuManager.MenuState.DEFAULT);
    pPopup.OnAbort = OnCloseProgress;
  }

  public static void OnCloseQuickDriveOverviewAchievements()
  {
    TutorialAchievements();
  }

  public static void OnPreviousSMVSettingsShop()
  {
    TutorialSettingsShop();
  }

  /// <summary>
  /// Last page of the tour. Back returns to the middle page, and forward marks the tour done and
  /// opens the headquarter notice.
  /// </summary>
  public static void TutorialAchievements()
  {
    pPopup.InitWithLeftRightIcons(GetText("Driving.Tutorial.SMV.Headline"), GetText("Driving.Tutorial.SMV.Third"),
      "game_center_t", GetText("Driving.Tutorial.SMV.AchievementsMenuButton"), 
      "map_help", GetText("Driving.Tutorial.SMV.HelpButton"),
      3, 3, true, true, true);
    pPopup.OnPrev = OnPreviousSMVQuickDriveTruckShop;
    pPopup.OnForw = OnCloseAchievements;
    pPopup.OnAbort = OnCloseProgress;
    curMenuManager.OpenSubMenu(MenuManager.MenuState.POPUP_PROGRESS, MenuManager.MenuState.DEFAULT);
  }

  public static void OnCloseAchievements()
  {
    // Both finishing and aborting set index 6, but only finishing continues to the headquarter
    // notice.
    DataManager.Instance.SMVTutorialPopUpsCompleted[6] = true;
    TutorialSMVSelectHeadquarterNotification();
  }

  public static void OnPreviousSMVQuickDriveTruckShop()
  {
    TutorialSMVQuickDriveTruckShopOverview();
  }

  public static void OnCloseProgress()
  {
    DataManager.Instance.SMVTutorialPopUpsCompleted[6] = true;
  }

  public static void TutorialSMVSelectHeadquarterNotification()
  {
    if (youMayNotProceed) { return; }
    AlreadyDoneSelectHeadquarterNotification = true;
    // Replace fills {0} with the headquarter city's name, so playerData.headquarter must already
    // be set, for example by BuildHeadquarter.
    gPopUp.InitWithCenterButton(GetText("Driving.Tutorial.SMV.Fifth.Headline"), GetText("Driving.Tutorial.SMV.Fifth").Replace("{0}", DataManager.Instance.playerData.headquarter.city.Name), GetText("Button.Ok"), false);
    gPopUp.OnClose = curMenuManager.gameMenu.EnterModeTutorialSMVSelectHeadquarter;
    curMenuManager.OpenSubMenu(MenuManager.MenuState.POPUP_GENERIC, MenuManager.MenuState.DEFAULT);
  }

  public static void TutorialSMVExplainMapCityNotification()
  {
    if (youMayNotProceed) { return; }
    AlreadyDoneExplainMapCityNotification = true;
    iPopUp.InitWithAllIcons(GetText("Driving.Tutorial.SMV.Sixth.Headline"), GetText("Driving.Tutorial.SMV.Sixth"),
      "job_t", GetText("Driving.Tutorial.SMV.JobMenuButton"),
      "garage_icon_2", GetText("Driving.Tutorial.SMV.GarageMenuButton"),
      "truck_icon_white", GetText("Driving.Tutorial.SMV.DriverMenuButton"),
      true, true, "button_round_normal");
    iPopUp.OnClose = OnCloseExplainMapCityNotification;
    curMenuManager.OpenSubMenu(MenuManager.MenuState.POPUP_ICON, MenuManager.MenuState.DEFAULT);
  }

  public static void OnCloseExplainMapCityNotification()
  {
    // Closes the progress popup before chaining into the get-started notice.
    curMenuManager.CloseMenu(MenuManager.MenuState.POPUP_PROGRESS, false);
    TutorialSMVGetStartedJobsNotification();
  }
 	
	public static void TutorialSMVGetStartedJobsNotification()
	{
		if (youMayNotProceed) { return; }
		gPopUp.InitWithCenterButton(GetText("Driving.Tutorial.GetStarted.Headline"), GetText("Driving.Tutorial.GetStarted.Message"), GetText("Button.Ok"), false);
		// += adds the city menu's tutorial mode to whatever OnClose handler is already present
		// instead of replacing it.
		gPopUp.OnClose += curMenuManager.cityMenu.EnterModeTutorialGetStartedJobs;
		curMenuManager.OpenSubMenu(MenuManager.MenuState.POPUP_GENERIC, MenuManager.MenuState.DEFAULT);
	}

  public static void BoughtTruckCongratulationNotification()
  {
    if (youMayNotProceed) { return; }
    gPopUp.InitWithCenterButton(GetText("Notification.BoughtTruck.Title"), GetText("Notification.BoughtTruck.Message"), GetText("Button.Ok"), false);
    gPopUp.OnClose = curMenuManager.truckTrailerDetailMenu.EnterModeBoughtTruckCongratulation;
    curMenuManager.OpenSubMenu(MenuManager.MenuState.POPUP_GENERIC, MenuManager.MenuState.DEFAULT);
  }

  public static void DriverAvailableNotification()
  {
    if (youMayNotProceed) { return; }
    AlreadyDoneDriverAvailableNotification = true;
    // Needs the headquarter set, like the tutorial notice. Closing leads into the same
    // select-headquarter mode of the game menu.
    gPopUp.InitWithCenterButton(GetText("Notification.DriverAvailable.Title"), GetText("Notification.DriverAvailable.Message").Replace("{0}", DataManager.Instance.playerData.headquarter.city.Name), GetText("Button.Ok"), false);
    gPopUp.OnClose = curMenuManager.gameMenu.EnterModeTutorialSMVSelectHeadquarter;
    curMenuManager.OpenSubMenu(MenuManager.MenuState.POPUP_GENERIC, MenuManager.MenuState.DEFAULT);
  }

  public static void AssignDriverFirstJobConfirmation()
  {
    if (youMayNotProceed) { return; }
    AlreadyDoneAssignDriverFirstJobConfirmation = true;
    gPopUp.InitWithCenterButton(GetText("Notification.FirstDriverJobConfirmation.Title"), GetText("Notification.FirstDriverJobConfirmation.Message"), GetText("Button.Ok"), false);
    curMenuManager.OpenSubMenu(MenuManager.MenuState.POPUP_GENERIC, MenuManager.MenuState.DEFAULT);
  }
  #endregion



  #region Methods (Notifications)
  /// <summary>
  /// Has no youMayNotProceed check, so it appears even when notifications are off. The left button
  /// leads to the shop and the right button is OK.
  /// </summary>
  public static void NotEnoughMoneyNotification()
  {
    string title = SmartLocalization.LanguageManager.Instance.GetTextValue("TruckShop.Notification.Requirements.Title.Money");
    string message = SmartLocalization.LanguageManager.Instance.GetTextValue("TruckShop.Notification.Requirements.Text.Money");
    curMenuManager.genericPopup.InitWithLeftRightButtons(title, message,
      SmartLocalization.LanguageManager.Instance.GetTextValue("Menu.Shop.Title"), SmartLocalization.LanguageManager.Instance.GetTextValue("Button.Ok"), false);
    curMenuManager.genericPopup.OnLeft = OpenShopMenu;
    curMenuManager.OpenSubMenu(MenuManager.MenuState.POPUP_GENERIC, MenuManager.MenuState.DEFAULT);
  }
  /// <summary>
  /// Opens the main menu first, then stacks the shop sub-menu on it.
  /// </summary>
  private static void OpenShopMenu()
  {
    curMenuManager.OpenMenu(MenuManager.MenuState.MENU_MAIN_MENU, true);
    curMenuManager.OpenSubMenu(MenuManager.MenuState.MENU_SHOP, MenuManager.MenuState.DEFAULT);
  }
  #endregion

  public static void BackToTitleScreenNotification()
  {
    gPopUp.InitWithLeftRightButtons(GetText("Notification.BackToTitleScreen.Title"), GetText("Notification.BackToTitleScreen.Message"),
      GetText("Button.Ok"), GetText("Button.Cancel"), false);
    // Only the left OK button returns to the title screen; Cancel just closes the popup.
    gPopUp.OnLeft = curMenuManager.gameMenu.BackToTitleScreen;
    curMenuManager.OpenSubMenu(MenuManager.MenuState.POPUP_GENERIC, MenuManager.MenuState.DEFAULT);
  }

  public static void TryToFireRateUsPopup()
  {
    // The rate-us popup opens only when the shared rateUsLogic reports that it is due.
    if (rateUsLogic.CheckForPopUp())
      curMenuManager.OpenSubMenu(MenuManager.MenuState.POPUP_RATE_US, MenuManager.MenuState.DEFAULT);
  }
}
