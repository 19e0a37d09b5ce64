/*
 * Drives the driving-mode popups: a chained step-by-step tutorial, plus the job, reset and
 * teleport prompts. Almost every entry point freezes gameplay, fills the shared icon or generic
 * popup with localized text, wires that popup's callbacks and opens it as a submenu, so play
 * resumes only through the callback the player triggers. Tutorial progress is kept in the static
 * tutorialNotifications list. Each close handler records its stage and then starts the next one,
 * and ResumeTutorial reads the same list to pick up at the first missing stage. The paid reset
 * prompts share one static cost field: it is computed when a prompt is built and charged when the
 * player picks the paid option.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class NotificationsDrivingmode
{
    /// <summary>
    /// Set by GetResetToCompanyCosts when a company or trailer reset prompt is built, and charged
    /// later by OnResetToCompany or OnResetToTrailer, which then set it back to 0. A prompt must be
    /// built before its paid option runs; otherwise the last computed value, or 0, is what gets
    /// charged.
    /// </summary>
    private static int storedResetCosts;

    /// <summary>
    /// Tutorial stages already shown. Handlers only add to it and every reader only tests
    /// membership, so order and duplicates make no difference. It is static, so it lasts as long as
    /// the class is loaded, and no method here removes entries.
    /// </summary>
    public static List<NotificationsDrivingmode.TutorialNotifications> tutorialNotifications = new List<NotificationsDrivingmode.TutorialNotifications>();

    /// <summary>
    /// These accessors walk the manager singletons on every call instead of caching, so they always
    /// reach the instances the singletons hold at that moment, and they fail with a null reference
    /// if any link in the chain is null.
    /// </summary>
    public static MenuManagerIngame menuManager
    {
        get
        {
            return LoadingManager.Instance.drivingmodeMenu;
        }
    }

    public static PopupGenericMenu genericPopup
    {
        get
        {
            // This is the same object as menuManager.genericPopup, since both read drivingmodeMenu
            // from LoadingManager.Instance; the free-reset and rescue prompts reach it by that
            // longer path.
            return LoadingManager.Instance.drivingmodeMenu.genericPopup;
        }
    }

    public static IconPopUpMenu iconPopup
    {
        get
        {
            return LoadingManager.Instance.drivingmodeMenu.iconPopUp;
        }
    }

    public static GameplayScreen gameplayScreen
    {
        get
        {
            return GameManager.Instance.gameplayScreen;
        }
    }

    /// <summary>
    /// Re-enters the tutorial chain at the first stage not yet recorded, checking INTRO, COCKPIT,
    /// CAMERA, CONTROL_METHOD and BRAKE_THROTTLE in that order; from there each close handler
    /// carries the chain forward. If all five are recorded it does nothing.
    /// </summary>
    public static void ResumeTutorial()
    {
        // Once the saved tutorial state is COMPLETE, nothing runs, whatever the list holds.
        if (DataManager.Instance.playerData.tutorialState != PlayerData.TutorialState.COMPLETE)
        {
            if (!NotificationsDrivingmode.tutorialNotifications.Contains(NotificationsDrivingmode.TutorialNotifications.INTRO))
            {
                NotificationsDrivingmode.TutorialIntroNotification();
            }
            else if (!NotificationsDrivingmode.tutorialNotifications.Contains(NotificationsDrivingmode.TutorialNotifications.COCKPIT))
            {
                NotificationsDrivingmode.TutorialCockpitNotification();
            }
            else if (!NotificationsDrivingmode.tutorialNotifications.Contains(NotificationsDrivingmode.TutorialNotifications.CAMERA))
            {
                NotificationsDrivingmode.TutorialCameraNotification();
            }
            else if (!NotificationsDrivingmode.tutorialNotifications.Contains(NotificationsDrivingmode.TutorialNotifications.CONTROL_METHOD))
            {
                // CAMERA is recorded but the control-method step is not, so the camera close
                // handler is reused to open the control-method menu. That handler adds CAMERA a
                // second time, which has no effect because only Contains is checked.
                NotificationsDrivingmode.OnCloseTutorialCamera();
            }
            else if (!NotificationsDrivingmode.tutorialNotifications.Contains(NotificationsDrivingmode.TutorialNotifications.BRAKE_THROTTLE))
            {
                NotificationsDrivingmode.TutorialBrakeThrottleNotification();
            }
        }
    }

    /// <summary>
    /// First tutorial stage: it forces the cockpit camera, freezes play, opens the introduction
    /// submenu and strips the HUD down. Closing the introduction runs
    /// OnCloseTutorialIntroNotification, which starts the cockpit stage.
    /// </summary>
    public static void TutorialIntroNotification()
    {
        // FindObjectOfType returns null when no active CameraController exists, and the
        // SwitchCamera call would then throw.
        UnityEngine.Object.FindObjectOfType<CameraController>().SwitchCamera(CameraController.CameraType.COCKPIT);
        GameManager.Instance.FreezeGameplay();
        NotificationsDrivingmode.menuManager.OpenSubMenu(MenuManager.MenuState.DM_INTRODUCTION, MenuManager.MenuState.DEFAULT);
        NotificationsDrivingmode.menuManager.introductionPopup.OnClose = new MenuBase.MenuCallback(NotificationsDrivingmode.OnCloseTutorialIntroNotification);
        // Calls SetAllElements(false, true) and turns off the steering elements, then shows just
        // the menu button with its pulse stopped; later stages switch on their own controls as
        // they are explained.
        NotificationsDrivingmode.gameplayScreen.SetAllElements(false, true);
        NotificationsDrivingmode.gameplayScreen.showSteeringElements = false;
        NotificationsDrivingmode.gameplayScreen.menuButton.gameObject.SetActive(true);
        NotificationsDrivingmode.gameplayScreen.menuButton.GetComponent<ButtonPulsar>().StopPulse(false);
    }

    private static void OnCloseTutorialIntroNotification()
    {
        // INTRO is recorded before moving on, so a later ResumeTutorial goes straight to the
        // cockpit stage.
        NotificationsDrivingmode.tutorialNotifications.Add(NotificationsDrivingmode.TutorialNotifications.INTRO);
        NotificationsDrivingmode.TutorialCockpitNotification();
    }

    /// <summary>
    /// Explains the look and mirror buttons with a two-icon popup and shows those four buttons; the
    /// popup's Next runs OnCloseTutorialCockpit.
    /// </summary>
    public static void TutorialCockpitNotification()
    {
        NotificationsDrivingmode.iconPopup.InitWithLeftRightIcons(SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Tutorial.Camera.CloseUp.Title"), SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Tutorial.Camera.CloseUp.Message"), "car_indicator_left", SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Tutorial.Camera.CloseUp.LeftButton"), "car_indicator_right", SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Tutorial.Camera.CloseUp.RightButton"), false, false, "button_round_normal");
        NotificationsDrivingmode.menuManager.OpenSubMenu(MenuManager.MenuState.POPUP_ICON, MenuManager.MenuState.DEFAULT);
        // OnNext is assigned with =, which replaces the handler left by any earlier stage; the
        // same iconPopup object is reused by every icon popup in this class.
        NotificationsDrivingmode.iconPopup.OnNext = new IconPopUpMenu.PopupCallback(NotificationsDrivingmode.OnCloseTutorialCockpit);
        NotificationsDrivingmode.gameplayScreen.buttonLookLeft.gameObject.SetActive(true);
        NotificationsDrivingmode.gameplayScreen.buttonLookRight.gameObject.SetActive(true);
        NotificationsDrivingmode.gameplayScreen.buttonMirrorLeft.gameObject.SetActive(true);
        NotificationsDrivingmode.gameplayScreen.buttonMirrorRight.gameObject.SetActive(true);
    }

    /// <summary>
    /// Records COCKPIT, stops the pulse on the four look and mirror buttons shown by the previous
    /// stage, then opens the camera stage.
    /// </summary>
    private static void OnCloseTutorialCockpit()
    {
        NotificationsDrivingmode.tutorialNotifications.Add(NotificationsDrivingmode.TutorialNotifications.COCKPIT);
        NotificationsDrivingmode.gameplayScreen.buttonLookLeft.GetComponent<ButtonPulsar>().StopPulse(false);
        NotificationsDrivingmode.gameplayScreen.buttonLookRight.GetComponent<ButtonPulsar>().StopPulse(false);
        NotificationsDrivingmode.gameplayScreen.buttonMirrorLeft.GetComponent<ButtonPulsar>().StopPulse(false);
        NotificationsDrivingmode.gameplayScreen.buttonMirrorRight.GetComponent<ButtonPulsar>().StopPulse(false);
        NotificationsDrivingmode.TutorialCameraNotification();
    }

    /// <summary>
    /// Sets the TUTORIAL_CAMERA game state, explains the camera button and makes it pulse. Unlike
    /// most stages, this one does not call FreezeGameplay itself.
    /// </summary>
    public static void TutorialCameraNotification()
    {
        GameManager.Instance.currentGameState = GameManager.GameState.TUTORIAL_CAMERA;
        NotificationsDrivingmode.iconPopup.InitWithCenterIcon(SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Tutorial.Camera.Title"), SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Tutorial.Camera.Text"), "icon_camera", SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Tutorial.Camera.Button"), true, false, "button_round_normal");
        NotificationsDrivingmode.menuManager.OpenSubMenu(MenuManager.MenuState.POPUP_ICON, MenuManager.MenuState.DEFAULT);
        NotificationsDrivingmode.iconPopup.OnNext = new IconPopUpMenu.PopupCallback(NotificationsDrivingmode.OnCloseTutorialCamera);
        // The pulse started here is stopped in OnCloseTutorialCamera.
        NotificationsDrivingmode.gameplayScreen.cameraButton.GetComponent<ButtonPulsar>().StartPulse();
        NotificationsDrivingmode.gameplayScreen.UpdateCameraButton();
    }

    /// <summary>
    /// Records CAMERA, stops the camera button pulse and opens the control-method menu, whose close
    /// runs OnCloseControlMethod. ResumeTutorial also calls this directly when the camera stage is
    /// already recorded.
    /// </summary>
    private static void OnCloseTutorialCamera()
    {
        NotificationsDrivingmode.tutorialNotifications.Add(NotificationsDrivingmode.TutorialNotifications.CAMERA);
        NotificationsDrivingmode.gameplayScreen.cameraButton.gameObject.GetComponent<ButtonPulsar>().StopPulse(false);
        // Passes DRIVING_MODE as the second menu state, where the icon popups of the earlier
        // stages pass DEFAULT.
        NotificationsDrivingmode.menuManager.OpenSubMenu(MenuManager.MenuState.DM_CONTROLMETHOD, MenuManager.MenuState.DRIVING_MODE);
        NotificationsDrivingmode.menuManager.controlPopup.OnClose = new MenuBase.MenuCallback(NotificationsDrivingmode.OnCloseControlMethod);
    }

    /// <summary>
    /// Records CONTROL_METHOD, stops the pulses on the left and right steer buttons and the
    /// steering slider, then moves on to the brake and throttle stage.
    /// </summary>
    private static void OnCloseControlMethod()
    {
        NotificationsDrivingmode.tutorialNotifications.Add(NotificationsDrivingmode.TutorialNotifications.CONTROL_METHOD);
        NotificationsDrivingmode.gameplayScreen.buttonSteerLeft.GetComponent<ButtonPulsar>().StopPulse(false);
        NotificationsDrivingmode.gameplayScreen.buttonSteerRight.GetComponent<ButtonPulsar>().StopPulse(false);
        NotificationsDrivingmode.gameplayScreen.steeringSlider.GetComponent<ButtonPulsar>().StopPulse(false);
        NotificationsDrivingmode.TutorialBrakeThrottleNotification();
    }

    /// <summary>
    /// Sets TUTORIAL_TRAILER, freezes play and explains the pedals with a two-icon popup, then
    /// shows the brake and throttle buttons.
    /// </summary>
    public static void TutorialBrakeThrottleNotification()
    {
        GameManager.Instance.currentGameState = GameManager.GameState.TUTORIAL_TRAILER;
        GameManager.Instance.FreezeGameplay();
        NotificationsDrivingmode.iconPopup.InitWithLeftRightIcons(SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Tutorial.Trailer.PickUp.Title"), SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Tutorial.Trailer.PickUp.Text"), "icon_brake", SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Tutorial.Trailer.PickUp.IconTextRight"), "icon_gas", SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Tutorial.Trailer.PickUp.IconTextLeft"), true, true, "action_button_bg");
        NotificationsDrivingmode.menuManager.OpenSubMenu(MenuManager.MenuState.POPUP_ICON, MenuManager.MenuState.DEFAULT);
        // Next runs OnCloseTutorialTrailer, which resumes the play frozen here.
        NotificationsDrivingmode.iconPopup.OnNext = new IconPopUpMenu.PopupCallback(NotificationsDrivingmode.OnCloseTutorialTrailer);
        NotificationsDrivingmode.gameplayScreen.buttonBrake.gameObject.SetActive(true);
        NotificationsDrivingmode.gameplayScreen.buttonThrottle.gameObject.SetActive(true);
    }

    /// <summary>
    /// Records BRAKE_THROTTLE, stops both pedal pulses and resumes driving, then starts the
    /// trailer-help loop with a 30 second interval. The loop runs on GameManager because coroutines
    /// need a MonoBehaviour to run on.
    /// </summary>
    private static void OnCloseTutorialTrailer()
    {
        NotificationsDrivingmode.tutorialNotifications.Add(NotificationsDrivingmode.TutorialNotifications.BRAKE_THROTTLE);
        NotificationsDrivingmode.gameplayScreen.buttonBrake.GetComponent<ButtonPulsar>().StopPulse(false);
        NotificationsDrivingmode.gameplayScreen.buttonThrottle.GetComponent<ButtonPulsar>().StopPulse(false);
        GameManager.Instance.ContinueGameplay();
        GameManager.Instance.StartCoroutine(NotificationsDrivingmode.CStartHelpAttachTrailer(30));
    }

    /// <summary>
    /// Every timer seconds it checks whether the player still has no trailer and, if so, shows the
    /// trailer help. With timer 30, the first check comes 30 s after the pedal stage closes, then
    /// one every 30 s after that. The while test runs straight after the help adds HELP_TRAILER, so
    /// the loop ends without another wait; TutorialNaviNotification also adds that entry.
    /// </summary>
    private static IEnumerator CStartHelpAttachTrailer(int timer)
    {
        while (!NotificationsDrivingmode.tutorialNotifications.Contains(NotificationsDrivingmode.TutorialNotifications.HELP_TRAILER))
        {
            // The wait goes through CustomTime.WaitForRealSeconds and is itself started on
            // GameManager.
            yield return GameManager.Instance.StartCoroutine(CustomTime.WaitForRealSeconds(timer));
            // The truck and the main camera are looked up again after every wait, and each lookup
            // yields null if its object is missing; a null result just skips this round.
            PlayerTruck truckScript = GameManager.Instance.Truck != null ? GameManager.Instance.Truck.GetComponent<PlayerTruck>() : null;
            CameraController cameraScript = Camera.main != null ? Camera.main.GetComponent<CameraController>() : null;
            // The help is shown only when the trailer is still detached, no popup is open and the
            // cockpit camera is active; otherwise the loop waits another interval.
            if (truckScript != null && cameraScript != null && !truckScript.trailerIsAttached && !NotificationsDrivingmode.menuManager.isPopupOpen && cameraScript.currentCameraType == CameraController.CameraType.COCKPIT)
            {
                NotificationsDrivingmode.TutorialHelpAttachTrailer();
            }
        }
    }

    /// <summary>
    /// Shows the trailer help: it records HELP_TRAILER so the help loop ends, freezes play and
    /// opens a camera-icon popup whose Next resumes play.
    /// </summary>
    public static void TutorialHelpAttachTrailer()
    {
        // Asks GameManager to stop a coroutine by this method name; the HELP_TRAILER entry added
        // on the next line also ends the loop at its next test.
        GameManager.Instance.StopCoroutine("CStartHelpAttachTrailer");
        NotificationsDrivingmode.tutorialNotifications.Add(NotificationsDrivingmode.TutorialNotifications.HELP_TRAILER);
        GameManager.Instance.FreezeGameplay();
        NotificationsDrivingmode.iconPopup.InitWithCenterIcon(SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Tutorial.HelpTrailer.Title"), SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Tutorial.HelpTrailer.Text"), "icon_camera", SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Tutorial.Camera.Button"), true, false, "button_round_normal");
        NotificationsDrivingmode.menuManager.OpenSubMenu(MenuManager.MenuState.POPUP_ICON, MenuManager.MenuState.DEFAULT);
        // Uses +=, so OnCloseAttachTrailerHelp is appended to any handler OnNext already holds
        // instead of replacing it.
        NotificationsDrivingmode.iconPopup.OnNext += new IconPopUpMenu.PopupCallback(NotificationsDrivingmode.OnCloseAttachTrailerHelp);
    }

    private static void OnCloseAttachTrailerHelp()
    {
        GameManager.Instance.ContinueGameplay();
    }

    /// <summary>
    /// Explains attaching the trailer: it records ATTACH_TRAILER, sets TUTORIAL_ATTACH and freezes
    /// play. It wires OnClose rather than OnNext, and that handler stops the detach button pulse
    /// and resumes play.
    /// </summary>
    public static void TutorialAttachNotification()
    {
        NotificationsDrivingmode.tutorialNotifications.Add(NotificationsDrivingmode.TutorialNotifications.ATTACH_TRAILER);
        GameManager.Instance.FreezeGameplay();
        GameManager.Instance.currentGameState = GameManager.GameState.TUTORIAL_ATTACH;
        NotificationsDrivingmode.iconPopup.InitWithCenterIcon(SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Tutorial.Trailer.Attach.Title"), SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Tutorial.Trailer.Attach.Text"), "detach_trailer_t", SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Tutorial.Trailer.Attach.IconText"), true, true, "action_button_bg");
        NotificationsDrivingmode.menuManager.OpenSubMenu(MenuManager.MenuState.POPUP_ICON, MenuManager.MenuState.DEFAULT);
        NotificationsDrivingmode.iconPopup.OnClose = new MenuBase.MenuCallback(NotificationsDrivingmode.OnCloseTutorialAttach);
    }

    /// <summary>
    /// Stops the pulse on the detach trailer button, then resumes the play frozen by
    /// TutorialAttachNotification.
    /// </summary>
    public static void OnCloseTutorialAttach()
    {
        NotificationsDrivingmode.gameplayScreen.detachTrailerButton.GetComponent<ButtonPulsar>().StopPulse(false);
        GameManager.Instance.ContinueGameplay();
    }

    /// <summary>
    /// Explains the navigation display: it freezes play, sets TUTORIAL_NAVI, shows the GPS
    /// controller and stops autodrive. Closing it resumes play and queues the job destination popup
    /// 3 seconds later.
    /// </summary>
    public static void TutorialNaviNotification()
    {
        // Adds HELP_TRAILER, which also ends the CStartHelpAttachTrailer loop at its next test, so
        // the trailer help cannot appear after this point.
        NotificationsDrivingmode.tutorialNotifications.Add(NotificationsDrivingmode.TutorialNotifications.HELP_TRAILER);
        GameManager.Instance.FreezeGameplay();
        GameManager.Instance.currentGameState = GameManager.GameState.TUTORIAL_NAVI;
        NotificationsDrivingmode.iconPopup.InitWithCenterIcon(SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Tutorial.Navi.Title"), SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Tutorial.Navi.Text"), "navi_popup_icon", SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Tutorial.Navi.IconText"), false, true, "button_round_normal");
        NotificationsDrivingmode.menuManager.OpenSubMenu(MenuManager.MenuState.POPUP_ICON, MenuManager.MenuState.DEFAULT);
        NotificationsDrivingmode.iconPopup.OnClose = new MenuBase.MenuCallback(NotificationsDrivingmode.OnCloseTutorialNavi);
        NotificationsDrivingmode.gameplayScreen.gpsController.gameObject.SetActive(true);
        // FindObjectOfType returns null when no active MobileCarController exists, and
        // StopAutodrive would then throw.
        UnityEngine.Object.FindObjectOfType<MobileCarController>().StopAutodrive();
    }

    /// <summary>
    /// Stops the GPS pulse, resumes play and starts COpenDestinationNotification on GameManager.
    /// </summary>
    public static void OnCloseTutorialNavi()
    {
        NotificationsDrivingmode.gameplayScreen.gpsController.GetComponent<ButtonPulsar>().StopPulse(false);
        GameManager.Instance.ContinueGameplay();
        GameManager.Instance.StartCoroutine(NotificationsDrivingmode.COpenDestinationNotification());
    }

    /// <summary>
    /// Waits 3 seconds through CustomTime.WaitForRealSeconds, then shows the job destination popup,
    /// which freezes play again. That popup reads currentJob, so a job must still be set when the
    /// wait ends.
    /// </summary>
    public static IEnumerator COpenDestinationNotification()
    {
        yield return GameManager.Instance.StartCoroutine(CustomTime.WaitForRealSeconds(3f));
        NotificationsDrivingmode.JobDestinationNotification();
    }

    /// <summary>
    /// Explains the accident meter, records ACCIDENTMETER and shows the meter. Its Next resumes
    /// play and goes straight on to the truck reset explanation, so the two popups appear back to
    /// back.
    /// </summary>
    public static void TutorialAccidentMeterNotification()
    {
        NotificationsDrivingmode.tutorialNotifications.Add(NotificationsDrivingmode.TutorialNotifications.ACCIDENTMETER);
        GameManager.Instance.FreezeGameplay();
        NotificationsDrivingmode.iconPopup.InitWithCenterIcon(SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Tutorial.AccidentMeter.Headline"), SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Tutorial.AccidentMeter.Message"), "acc_meter_popup", SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Tutorial.AccidentMeter.IconText"), false, true, "button_round_normal");
        // Passes DRIVING_MODE as the second menu state, as the truck reset stage does.
        NotificationsDrivingmode.menuManager.OpenSubMenu(MenuManager.MenuState.POPUP_ICON, MenuManager.MenuState.DRIVING_MODE);
        NotificationsDrivingmode.iconPopup.OnNext = new IconPopUpMenu.PopupCallback(NotificationsDrivingmode.OnCloseAccidentMeter);
        NotificationsDrivingmode.gameplayScreen.accidentMeter.gameObject.SetActive(true);
    }

    public static void OnCloseAccidentMeter()
    {
        NotificationsDrivingmode.gameplayScreen.accidentMeter.GetComponent<ButtonPulsar>().StopPulse(false);
        GameManager.Instance.ContinueGameplay();
        // Play resumes and is frozen again at once by TutorialTruckResetNotification.
        NotificationsDrivingmode.TutorialTruckResetNotification();
    }

    /// <summary>
    /// Explains the reset button and shows it. This stage adds nothing to tutorialNotifications, so
    /// no record exists that it was shown.
    /// </summary>
    public static void TutorialTruckResetNotification()
    {
        GameManager.Instance.FreezeGameplay();
        NotificationsDrivingmode.iconPopup.InitWithCenterIcon(SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Tutorial.ResetTruck.Headline"), SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Tutorial.ResetTruck.Message"), "reset_t", SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Tutorial.ResetTruck.Button"), true, true, "button_round_normal");
        NotificationsDrivingmode.menuManager.OpenSubMenu(MenuManager.MenuState.POPUP_ICON, MenuManager.MenuState.DRIVING_MODE);
        NotificationsDrivingmode.iconPopup.OnNext = new IconPopUpMenu.PopupCallback(NotificationsDrivingmode.OnCloseTutorialTruckReset);
        NotificationsDrivingmode.gameplayScreen.buttonReset.gameObject.SetActive(true);
    }

    private static void OnCloseTutorialTruckReset()
    {
        NotificationsDrivingmode.gameplayScreen.buttonReset.GetComponent<ButtonPulsar>().StopPulse(false);
        GameManager.Instance.ContinueGameplay();
    }

    /// <summary>
    /// Explains the menu; OnClose resumes play directly. No stage is recorded and no control is
    /// shown or pulsed.
    /// </summary>
    public static void TutorialMenuNotification()
    {
        GameManager.Instance.FreezeGameplay();
        NotificationsDrivingmode.iconPopup.InitWithCenterIcon(SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Tutorial.Menu.Headline"), SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Tutorial.Menu.Message.First"), "icon_map", SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Tutorial.Menu.Button"), true, true, "button_round_normal");
        NotificationsDrivingmode.iconPopup.OnClose = new MenuBase.MenuCallback(GameManager.Instance.ContinueGameplay);
        NotificationsDrivingmode.menuManager.OpenSubMenu(MenuManager.MenuState.POPUP_ICON, MenuManager.MenuState.DEFAULT);
    }

    /// <summary>
    /// Explains the tempomat: it records TEMPOMAT, freezes play and shows the tempomat widget; on
    /// close it stops the widget's pulse and resumes play.
    /// </summary>
    public static void TutorialTempomatNotification()
    {
        NotificationsDrivingmode.tutorialNotifications.Add(NotificationsDrivingmode.TutorialNotifications.TEMPOMAT);
        GameManager.Instance.FreezeGameplay();
        NotificationsDrivingmode.iconPopup.InitWithCenterIcon(SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Tutorial.Tempomat.Title"), SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Tutorial.Tempomat.Text"), "tempomat_t", SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Tutorial.Tempomat.Icon"), true, false, "action_button_bg");
        NotificationsDrivingmode.iconPopup.OnClose = new MenuBase.MenuCallback(NotificationsDrivingmode.OnCloseTutorialTempomat);
        NotificationsDrivingmode.menuManager.OpenSubMenu(MenuManager.MenuState.POPUP_ICON, MenuManager.MenuState.DEFAULT);
        NotificationsDrivingmode.gameplayScreen.tempomat.gameObject.SetActive(true);
    }

    private static void OnCloseTutorialTempomat()
    {
        NotificationsDrivingmode.gameplayScreen.tempomat.GetComponent<ButtonPulsar>().StopPulse(false);
        GameManager.Instance.ContinueGameplay();
    }

    /// <summary>
    /// Tells the player they are near the destination and records CLOSE_TO_DESTINATION. The title
    /// is the current job's destination city name, so a current job with a destination city is
    /// required. Closing resumes play.
    /// </summary>
    public static void TutorialCloseToDestinationNotification()
    {
        NotificationsDrivingmode.tutorialNotifications.Add(NotificationsDrivingmode.TutorialNotifications.CLOSE_TO_DESTINATION);
        GameManager.Instance.FreezeGameplay();
        NotificationsDrivingmode.genericPopup.InitWithCenterButton(DataManager.Instance.playerData.currentJob.destinationCity.Name, SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Tutorial.CloseToDestination"), SmartLocalization.LanguageManager.Instance.GetTextValue("Button.Ok"), false);
        NotificationsDrivingmode.genericPopup.OnClose = new MenuBase.MenuCallback(GameManager.Instance.ContinueGameplay);
        NotificationsDrivingmode.menuManager.OpenSubMenu(MenuManager.MenuState.POPUP_GENERIC, MenuManager.MenuState.DEFAULT);
    }

    /// <summary>
    /// Same popup as the one above, but with the optional message key and the
    /// CLOSE_TO_DESTINATION_OPT entry, so the two hints are recorded separately.
    /// </summary>
    public static void TutorialCloseToDestinationNotificationOptional()
    {
        NotificationsDrivingmode.tutorialNotifications.Add(NotificationsDrivingmode.TutorialNotifications.CLOSE_TO_DESTINATION_OPT);
        GameManager.Instance.FreezeGameplay();
        NotificationsDrivingmode.genericPopup.InitWithCenterButton(DataManager.Instance.playerData.currentJob.destinationCity.Name, SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Tutorial.CloseToDestination.Optional"), SmartLocalization.LanguageManager.Instance.GetTextValue("Button.Ok"), false);
        NotificationsDrivingmode.genericPopup.OnClose = new MenuBase.MenuCallback(GameManager.Instance.ContinueGameplay);
        NotificationsDrivingmode.menuManager.OpenSubMenu(MenuManager.MenuState.POPUP_GENERIC, MenuManager.MenuState.DEFAULT);
    }

    /// <summary>
    /// Sets TUTORIAL_COMPANY_AREA and shows a generic popup whose Continue button and close both
    /// resume play.
    /// </summary>
    public static void TutorialCompanyAreaNotification()
    {
        GameManager.Instance.FreezeGameplay();
        GameManager.Instance.currentGameState = GameManager.GameState.TUTORIAL_COMPANY_AREA;
        NotificationsDrivingmode.genericPopup.InitWithCenterButton(SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Tutorial.CompanyArea.Title"), SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Tutorial.CompanyArea.Text"), SmartLocalization.LanguageManager.Instance.GetTextValue("Button.Continue"), false);
        // Both OnCenter and OnClose point at ContinueGameplay, so play resumes whichever way the
        // popup is dismissed.
        NotificationsDrivingmode.genericPopup.OnCenter = new PopupGenericMenu.PopupCallback(GameManager.Instance.ContinueGameplay);
        NotificationsDrivingmode.genericPopup.OnClose = new MenuBase.MenuCallback(GameManager.Instance.ContinueGameplay);
        NotificationsDrivingmode.menuManager.OpenSubMenu(MenuManager.MenuState.POPUP_GENERIC, MenuManager.MenuState.DEFAULT);
    }

    /// <summary>
    /// Sets TUTORIAL_DETACH and explains detaching the trailer; on close, play resumes and the
    /// detach button pulse stops.
    /// </summary>
    public static void TutorialDetachNotification()
    {
        GameManager.Instance.FreezeGameplay();
        GameManager.Instance.currentGameState = GameManager.GameState.TUTORIAL_DETACH;
        NotificationsDrivingmode.iconPopup.InitWithCenterIcon(SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Tutorial.Detach.Title"), SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Tutorial.Detach.Text"), "detach_trailer_t", SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Tutorial.Detach.IconText"), true, true, "action_button_bg");
        NotificationsDrivingmode.iconPopup.OnClose = new MenuBase.MenuCallback(NotificationsDrivingmode.OnCloseTutorialDetachNotification);
        NotificationsDrivingmode.menuManager.OpenSubMenu(MenuManager.MenuState.POPUP_ICON, MenuManager.MenuState.DEFAULT);
    }

    /// <summary>
    /// Resumes play first and then stops the pulse, the reverse of the order OnCloseTutorialAttach
    /// uses.
    /// </summary>
    public static void OnCloseTutorialDetachNotification()
    {
        GameManager.Instance.ContinueGameplay();
        NotificationsDrivingmode.gameplayScreen.detachTrailerButton.GetComponent<ButtonPulsar>().StopPulse(false);
    }

    /// <summary>
    /// Final tutorial popup: it sets TUTORIAL_COMPLETED and wires only the Continue button, to
    /// GameManager.CompleteTutorial. No OnClose is set here, so this code does not resume play on
    /// close.
    /// </summary>
    public static void TutorialSuccessNotification()
    {
        GameManager.Instance.FreezeGameplay();
        GameManager.Instance.currentGameState = GameManager.GameState.TUTORIAL_COMPLETED;
        // The {0} placeholder in the success text is filled with the tutorial XP constant.
        NotificationsDrivingmode.genericPopup.InitWithCenterButton(SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Tutorial.Success.Title"), SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Tutorial.Success.Text").Replace("{0}", Props.GD_PLAYER_TUTORIAL_XP.ToString()), SmartLocalization.LanguageManager.Instance.GetTextValue("Button.Continue"), false);
        NotificationsDrivingmode.genericPopup.OnCenter = new PopupGenericMenu.PopupCallback(GameManager.Instance.CompleteTutorial);
        NotificationsDrivingmode.menuManager.OpenSubMenu(MenuManager.MenuState.POPUP_GENERIC, MenuManager.MenuState.DEFAULT);
    }

    /// <summary>
    /// Re-shows the hint that fits the current job. With no job it returns at once. For ACCEPTED it
    /// reminds the player to fetch the trailer unless they are already in the start city's company
    /// area. For STARTED it shows the destination unless they are in the destination's area. Any
    /// other state shows nothing.
    /// </summary>
    public static void ResumeJob()
    {
        JobData job = DataManager.Instance.playerData.currentJob;
        if (job == null)
            return;
        // True only when the truck is in a company area whose cityID equals the job's start city
        // ID; a null CurrentCompanyArea gives false, so the hint still shows on the open road.
        bool inStartArea = GameManager.Instance.CurrentCompanyArea != null && GameManager.Instance.CurrentCompanyArea.cityID == job.startCity.ID;
        if (job.jobState == JobData.JobState.ACCEPTED)
        {
            if (!inStartArea)
                NotificationsDrivingmode.JobGetTrailerNotification();
            return;
        }
        if (job.jobState == JobData.JobState.STARTED)
        {
            // Computed only in the STARTED branch, so destinationCity is read only there.
            bool inDestinationArea = GameManager.Instance.CurrentCompanyArea != null && GameManager.Instance.CurrentCompanyArea.cityID == job.destinationCity.ID;
            if (!inDestinationArea)
                NotificationsDrivingmode.JobDestinationNotification();
        }
    }

    /// <summary>
    /// Freezes play and puts the job's start city name into the {0} of the get-trailer text;
    /// closing the popup resumes play.
    /// </summary>
    public static void JobGetTrailerNotification()
    {
        GameManager.Instance.FreezeGameplay();
        string textValue = SmartLocalization.LanguageManager.Instance.GetTextValue("Jobs.Popups.GetTrailer.Text");
        string str = textValue.Replace("{0}", DataManager.Instance.playerData.currentJob.startCity.Name);
        NotificationsDrivingmode.genericPopup.InitWithCenterButton(SmartLocalization.LanguageManager.Instance.GetTextValue("Jobs.Popups.GetTrailer.Title"), str, SmartLocalization.LanguageManager.Instance.GetTextValue("Button.Ok"), false);
        NotificationsDrivingmode.genericPopup.OnClose = new MenuBase.MenuCallback(GameManager.Instance.ContinueGameplay);
        NotificationsDrivingmode.menuManager.OpenSubMenu(MenuManager.MenuState.POPUP_GENERIC, MenuManager.MenuState.DEFAULT);
    }

    /// <summary>
    /// Same pattern as the trailer hint, but with the destination city. ResumeJob calls it, and so
    /// does COpenDestinationNotification 3 seconds after the navigation stage.
    /// </summary>
    public static void JobDestinationNotification()
    {
        GameManager.Instance.FreezeGameplay();
        string textValue = SmartLocalization.LanguageManager.Instance.GetTextValue("Jobs.Popups.JobDestination.Text");
        string str = textValue.Replace("{0}", DataManager.Instance.playerData.currentJob.destinationCity.Name);
        NotificationsDrivingmode.genericPopup.InitWithCenterButton(SmartLocalization.LanguageManager.Instance.GetTextValue("Jobs.Popups.JobDestination.Title"), str, SmartLocalization.LanguageManager.Instance.GetTextValue("Button.Ok"), false);
        NotificationsDrivingmode.genericPopup.OnClose = new MenuBase.MenuCallback(GameManager.Instance.ContinueGameplay);
        NotificationsDrivingmode.menuManager.OpenSubMenu(MenuManager.MenuState.POPUP_GENERIC, MenuManager.MenuState.DEFAULT);
    }

    /// <summary>
    /// Resets the truck velocity and freezes play, then fills the generic popup and opens the
    /// DM_COMPLETED_JOB menu through OpenMenu rather than a popup submenu.
    /// </summary>
    public static void JobCompleteNotification()
    {
        GameManager.Instance.ResetTruckVelocity();
        GameManager.Instance.FreezeGameplay();
        NotificationsDrivingmode.genericPopup.InitWithCenterButton(SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Job.Completed.Title"), SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Job.Completed.Text"), SmartLocalization.LanguageManager.Instance.GetTextValue("Button.Continue"), false);
        // The popup's Continue button is wired to PauseGame rather than ContinueGameplay.
        NotificationsDrivingmode.genericPopup.OnCenter = new PopupGenericMenu.PopupCallback(GameManager.Instance.PauseGame);
        NotificationsDrivingmode.menuManager.OpenMenu(MenuManager.MenuState.DM_COMPLETED_JOB, true);
    }

    /// <summary>
    /// Announces a newly unlocked city, with cityName in place of {0}; closing resumes play.
    /// </summary>
    public static void UnlockedCityNotification(string cityName)
    {
        GameManager.Instance.FreezeGameplay();
        NotificationsDrivingmode.genericPopup.InitWithCenterButton(SmartLocalization.LanguageManager.Instance.GetTextValue("Notification.UnlockedCity.Headline"), SmartLocalization.LanguageManager.Instance.GetTextValue("Notification.UnlockedCity.Message").Replace("{0}", cityName), SmartLocalization.LanguageManager.Instance.GetTextValue("Button.Ok"), false);
        NotificationsDrivingmode.genericPopup.OnClose = new MenuBase.MenuCallback(GameManager.Instance.ContinueGameplay);
        NotificationsDrivingmode.menuManager.OpenSubMenu(MenuManager.MenuState.POPUP_GENERIC, MenuManager.MenuState.DEFAULT);
    }

    /// <summary>
    /// Records FORGOTTRAILER and shows the forgotten-trailer message, with close resuming play,
    /// then makes the menu button visible.
    /// </summary>
    public static void ForgotTrailerNotification()
    {
        NotificationsDrivingmode.tutorialNotifications.Add(NotificationsDrivingmode.TutorialNotifications.FORGOTTRAILER);
        GameManager.Instance.FreezeGameplay();
        NotificationsDrivingmode.genericPopup.InitWithCenterButton(SmartLocalization.LanguageManager.Instance.GetTextValue("Notification.ForgotTrailer.Headline"), SmartLocalization.LanguageManager.Instance.GetTextValue("Notification.ForgotTrailer.Message"), SmartLocalization.LanguageManager.Instance.GetTextValue("Button.Ok"), false);
        NotificationsDrivingmode.genericPopup.OnClose = new MenuBase.MenuCallback(GameManager.Instance.ContinueGameplay);
        NotificationsDrivingmode.menuManager.OpenSubMenu(MenuManager.MenuState.POPUP_GENERIC, MenuManager.MenuState.DEFAULT);
        NotificationsDrivingmode.gameplayScreen.menuButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Asks whether to reset the truck to headquarters for a fee of GD_FINE_RESET_POSITION times
    /// the player level. Yes (left) calls ResetTruckToHQ; No (right) and close both resume play.
    /// </summary>
    public static void ResetTruckHQNotification()
    {
        GameManager.Instance.FreezeGameplay();
        // {1} gets the money value from a plain ToString, while {0} gets the fee through
        // BuildCurrencyString; at level 4 the fee is 4 times GD_FINE_RESET_POSITION.
        NotificationsDrivingmode.genericPopup.InitWithLeftRightButtons(SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Reset.Title"), SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.ResetToHQ.Text").Replace("{1}", DataManager.Instance.playerData.money.ToString()).Replace("{0}", SettingData.BuildCurrencyString(Props.GD_FINE_RESET_POSITION * DataManager.Instance.playerData.level)), SmartLocalization.LanguageManager.Instance.GetTextValue("Button.Yes"), SmartLocalization.LanguageManager.Instance.GetTextValue("Button.No"), true);
        NotificationsDrivingmode.genericPopup.OnClose = new MenuBase.MenuCallback(GameManager.Instance.ContinueGameplay);
        NotificationsDrivingmode.genericPopup.OnRight = new PopupGenericMenu.PopupCallback(GameManager.Instance.ContinueGameplay);
        NotificationsDrivingmode.genericPopup.OnLeft = new PopupGenericMenu.PopupCallback(NotificationsDrivingmode.gameplayScreen.ResetTruckToHQ);
        NotificationsDrivingmode.menuManager.OpenSubMenu(MenuManager.MenuState.POPUP_GENERIC, MenuManager.MenuState.DEFAULT);
    }

    /// <summary>
    /// Offers two reset targets, and both text placeholders are formatted as currency. The left
    /// Street button runs OnResetToRoad, the right Headquarter button runs ResetTruckToHQ, and
    /// close resumes play. No tow cost is computed here, so storedResetCosts keeps its value.
    /// </summary>
    public static void ResetTruckPlayerToHeadQuarter()
    {
        GameManager.Instance.FreezeGameplay();
        NotificationsDrivingmode.genericPopup.InitWithLeftRightButtons(SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Reset.Title"), SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.ResetToHeadquarter.Text").Replace("{0}", SettingData.BuildCurrencyString(Props.GD_FINE_RESET_POSITION * DataManager.Instance.playerData.level)).Replace("{1}", SettingData.BuildCurrencyString(DataManager.Instance.playerData.money)), SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Reset.Target.Street"), SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Reset.Target.Headquater"), true);
        NotificationsDrivingmode.genericPopup.OnClose = new MenuBase.MenuCallback(GameManager.Instance.ContinueGameplay);
        NotificationsDrivingmode.genericPopup.OnRight = new PopupGenericMenu.PopupCallback(NotificationsDrivingmode.gameplayScreen.ResetTruckToHQ);
        NotificationsDrivingmode.genericPopup.OnLeft = new PopupGenericMenu.PopupCallback(NotificationsDrivingmode.OnResetToRoad);
        NotificationsDrivingmode.menuManager.OpenSubMenu(MenuManager.MenuState.POPUP_GENERIC, MenuManager.MenuState.DEFAULT);
    }

    /// <summary>
    /// Offers a reset to the road or a tow to the job's start city. The text shows the road fee as
    /// {0}, the tow cost as {1} and the player's money as {2}.
    /// </summary>
    public static void ResetTruckToCompanyNotification()
    {
        // Computing the cost also stores it, so this must run before the right button can call
        // OnResetToCompany; it needs a current job with a start city.
        int resetToCompanyCosts = NotificationsDrivingmode.GetResetToCompanyCosts(DataManager.Instance.playerData.currentJob.startCity);
        GameManager.Instance.FreezeGameplay();
        NotificationsDrivingmode.genericPopup.InitWithLeftRightButtons(SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Reset.Title"), SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.ResetToCompany.Text").Replace("{0}", SettingData.BuildCurrencyString(Props.GD_FINE_RESET_POSITION * DataManager.Instance.playerData.level)).Replace("{1}", SettingData.BuildCurrencyString(resetToCompanyCosts)).Replace("{2}", SettingData.BuildCurrencyString(DataManager.Instance.playerData.money)), SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Reset.Target.Street"), SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Reset.Target.Company"), true);
        NotificationsDrivingmode.genericPopup.OnClose = new MenuBase.MenuCallback(GameManager.Instance.ContinueGameplay);
        NotificationsDrivingmode.genericPopup.OnRight = new PopupGenericMenu.PopupCallback(NotificationsDrivingmode.OnResetToCompany);
        NotificationsDrivingmode.genericPopup.OnLeft = new PopupGenericMenu.PopupCallback(NotificationsDrivingmode.OnResetToRoad);
        NotificationsDrivingmode.menuManager.OpenSubMenu(MenuManager.MenuState.POPUP_GENERIC, MenuManager.MenuState.DEFAULT);
    }

    /// <summary>
    /// Same layout as the company prompt, with the trailer text and OnResetToTrailer on the right;
    /// the cost is still measured to the job's start city.
    /// </summary>
    public static void ResetTruckToTrailerNotification()
    {
        int resetToCompanyCosts = NotificationsDrivingmode.GetResetToCompanyCosts(DataManager.Instance.playerData.currentJob.startCity);
        GameManager.Instance.FreezeGameplay();
        NotificationsDrivingmode.genericPopup.InitWithLeftRightButtons(SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Reset.Title"), SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.ResetToTrailer.Text").Replace("{0}", SettingData.BuildCurrencyString(Props.GD_FINE_RESET_POSITION * DataManager.Instance.playerData.level)).Replace("{1}", SettingData.BuildCurrencyString(resetToCompanyCosts)).Replace("{2}", SettingData.BuildCurrencyString(DataManager.Instance.playerData.money)), SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Reset.Target.Street"), SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Reset.Target.Trailer"), true);
        NotificationsDrivingmode.genericPopup.OnClose = new MenuBase.MenuCallback(GameManager.Instance.ContinueGameplay);
        NotificationsDrivingmode.genericPopup.OnRight = new PopupGenericMenu.PopupCallback(NotificationsDrivingmode.OnResetToTrailer);
        NotificationsDrivingmode.genericPopup.OnLeft = new PopupGenericMenu.PopupCallback(NotificationsDrivingmode.OnResetToRoad);
        NotificationsDrivingmode.menuManager.OpenSubMenu(MenuManager.MenuState.POPUP_GENERIC, MenuManager.MenuState.DEFAULT);
    }

    /// <summary>
    /// Tow price from the truck to a city: the planar distance between them, scaled by
    /// GPS_KM_FACTOR and GD_FINE_RESET_FACTOR, rounded to an int and then multiplied by the player
    /// level. The result is also stored in storedResetCosts for the matching OnReset handler to
    /// charge.
    /// </summary>
    private static int GetResetToCompanyCosts(CityData city)
    {
        Vector3 truckPosition = GameManager.Instance.Truck.transform.position;
        Vector2 position = city.position;
        // The truck's x and z are compared with the city's 2D position, so height is ignored; a
        // truck at x 300, z 400 and a city at (0, 0) gives 500 before scaling.
        float distance = Vector2.Distance(new Vector2(truckPosition.x, truckPosition.z), position) * Props.GPS_KM_FACTOR;
        // Rounding comes before the level multiply, so a scaled distance of 12.4 at level 3 costs
        // 12 × 3 = 36 rather than the 37 that rounding 37.2 would give.
        int costs = Mathf.RoundToInt(distance * Props.GD_FINE_RESET_FACTOR) * DataManager.Instance.playerData.level;
        NotificationsDrivingmode.storedResetCosts = costs;
        return costs;
    }

    /// <summary>
    /// Charges the stored tow cost as COMPANY_TOW, clears it so that a repeat call charges 0, and
    /// teleports the truck to the job's start city. The city ID is passed boxed as object, the form
    /// TeleportTruck also takes as a popup parameter callback.
    /// </summary>
    private static void OnResetToCompany()
    {
        PlayerData.TakeMoney(NotificationsDrivingmode.storedResetCosts, PlayerData.SPEND_TYPE.COMPANY_TOW, PlayerData.WeeklyBillTransaction.UNDEFINED);
        NotificationsDrivingmode.storedResetCosts = 0;
        NotificationsDrivingmode.gameplayScreen.TeleportTruck((object)DataManager.Instance.playerData.currentJob.startCity.ID);
    }

    /// <summary>
    /// Street choice in the reset prompts: calls ResetTruckPos(true), charges nothing in this class
    /// and leaves storedResetCosts as it was.
    /// </summary>
    private static void OnResetToRoad()
    {
        NotificationsDrivingmode.gameplayScreen.ResetTruckPos(true);
    }

    /// <summary>
    /// Same as OnResetToCompany, but booked as TRAILER_TOW; the teleport target is still the job's
    /// start city.
    /// </summary>
    private static void OnResetToTrailer()
    {
        PlayerData.TakeMoney(NotificationsDrivingmode.storedResetCosts, PlayerData.SPEND_TYPE.TRAILER_TOW, PlayerData.WeeklyBillTransaction.UNDEFINED);
        NotificationsDrivingmode.storedResetCosts = 0;
        NotificationsDrivingmode.gameplayScreen.TeleportTruck((object)DataManager.Instance.playerData.currentJob.startCity.ID);
    }

    /// <summary>
    /// Free reset offer through menuManager.genericPopup, the same popup object as genericPopup. OK
    /// (left) runs ResetTruckPosFree; Cancel (right) and close resume play.
    /// </summary>
    public static void ResetTruckPositionFreeNotification()
    {
        GameManager.Instance.FreezeGameplay();
        NotificationsDrivingmode.menuManager.genericPopup.InitWithLeftRightButtons(SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Reset.Title"), SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.ResetFree.Text"), SmartLocalization.LanguageManager.Instance.GetTextValue("Button.Ok"), SmartLocalization.LanguageManager.Instance.GetTextValue("Button.Cancel"), false);
        NotificationsDrivingmode.menuManager.genericPopup.OnClose = new MenuBase.MenuCallback(GameManager.Instance.ContinueGameplay);
        NotificationsDrivingmode.menuManager.genericPopup.OnLeft = new PopupGenericMenu.PopupCallback(NotificationsDrivingmode.gameplayScreen.ResetTruckPosFree);
        NotificationsDrivingmode.menuManager.genericPopup.OnRight = new PopupGenericMenu.PopupCallback(GameManager.Instance.ContinueGameplay);
        NotificationsDrivingmode.menuManager.OpenSubMenu(MenuManager.MenuState.POPUP_GENERIC, MenuManager.MenuState.DEFAULT);
    }

    /// <summary>
    /// Same layout as the free reset, but with the fall text, and OK (left) calls ResetTruckToHQ
    /// with no charge made in this class.
    /// </summary>
    public static void RescueTruckNotification()
    {
        GameManager.Instance.FreezeGameplay();
        NotificationsDrivingmode.menuManager.genericPopup.InitWithLeftRightButtons(SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Reset.Title"), SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.ResetFall.Text"), SmartLocalization.LanguageManager.Instance.GetTextValue("Button.Ok"), SmartLocalization.LanguageManager.Instance.GetTextValue("Button.Cancel"), false);
        NotificationsDrivingmode.menuManager.genericPopup.OnClose = new MenuBase.MenuCallback(GameManager.Instance.ContinueGameplay);
        NotificationsDrivingmode.menuManager.genericPopup.OnLeft = new PopupGenericMenu.PopupCallback(NotificationsDrivingmode.gameplayScreen.ResetTruckToHQ);
        NotificationsDrivingmode.menuManager.genericPopup.OnRight = new PopupGenericMenu.PopupCallback(GameManager.Instance.ContinueGameplay);
        NotificationsDrivingmode.menuManager.OpenSubMenu(MenuManager.MenuState.POPUP_GENERIC, MenuManager.MenuState.DEFAULT);
    }

    /// <summary>
    /// Error message with an empty title; only the Continue button is wired, and it resumes play.
    /// </summary>
    public static void TruckResetErrorNotification()
    {
        GameManager.Instance.FreezeGameplay();
        NotificationsDrivingmode.genericPopup.InitWithCenterButton(string.Empty, SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Tutorial.ResetError.Message"), SmartLocalization.LanguageManager.Instance.GetTextValue("Button.Continue"), false);
        NotificationsDrivingmode.genericPopup.OnCenter = new PopupGenericMenu.PopupCallback(GameManager.Instance.ContinueGameplay);
        NotificationsDrivingmode.menuManager.OpenSubMenu(MenuManager.MenuState.POPUP_GENERIC, MenuManager.MenuState.DEFAULT);
    }

    /// <summary>
    /// Asks whether to teleport to the city with cityID, whose name comes from CityData.Get. Yes is
    /// the left button and No, which resumes play, is the right. No OnClose is set here.
    /// </summary>
    public static void TeleportTruckNotification(int cityID)
    {
        Debug.Log((object)("cityIndex: " + cityID));
        GameManager.Instance.FreezeGameplay();
        NotificationsDrivingmode.genericPopup.InitWithLeftRightButtons(SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Teleport.Title"), SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.Teleport.Text").Replace("{0}", CityData.Get(cityID).Name), SmartLocalization.LanguageManager.Instance.GetTextValue("Button.Yes"), SmartLocalization.LanguageManager.Instance.GetTextValue("Button.No"), false);
        // The ID is kept in DataParameter beside the parameter callback OnLeftParam, which is set
        // to TeleportTruck.
        NotificationsDrivingmode.genericPopup.DataParameter = (object)cityID;
        NotificationsDrivingmode.genericPopup.OnRight = new PopupGenericMenu.PopupCallback(GameManager.Instance.ContinueGameplay);
        NotificationsDrivingmode.genericPopup.OnLeftParam = new PopupGenericMenu.PopupCallbackParameter(NotificationsDrivingmode.gameplayScreen.TeleportTruck);
        NotificationsDrivingmode.menuManager.OpenSubMenu(MenuManager.MenuState.POPUP_GENERIC, MenuManager.MenuState.DEFAULT);
    }

    /// <summary>
    /// Tutorial stages that can be recorded in tutorialNotifications. Only membership is ever
    /// checked, never the numeric values, and the first five follow the order ResumeTutorial walks.
    /// </summary>
    public enum TutorialNotifications
    {
        INTRO,
        COCKPIT,
        CAMERA,
        CONTROL_METHOD,
        BRAKE_THROTTLE,
        HELP_TRAILER,
        ATTACH_TRAILER,
        ACCIDENTMETER,
        FORGOTTRAILER,
        CLOSE_TO_DESTINATION,
        CLOSE_TO_DESTINATION_OPT,
        MENU,
        TEMPOMAT,
    }
}
