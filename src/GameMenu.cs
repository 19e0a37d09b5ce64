/*
 * Runs the in-game street-map screen. When it initialises it takes the action bar from the main
 * menu manager and wires the action bar's menu button to open the main menu. While this menu is
 * the current state, it maps the Android back and menu keys to the title-screen notification and
 * to the main menu. It also provides the tutorial mode that locks the action bar while the
 * headquarter city blinks, and the teardown that saves, drops every manager singleton and reloads
 * the app scene.
 */
using UnityEngine;
using SmartLocalization;

public class GameMenu : MenuBase
{
    tk2dUIItem mainMenuButton;
    ActionBar actionBar;

    // INIT
    void Start()
    {
        // The flag keeps the welcome tutorial notification from firing again each time this menu
        // starts.
        if (!Notifications.AlreadyDoneWelcomeNotification)
        {
            Notifications.TutorialWelcomeNotification();
        }
    }

    protected override void Init()
    {
        base.Init();
        menuState = MenuManager.MenuState.MENU_GAME;
        actionBar = ((MenuManagerMain)menuManager).actionBar;
        mainMenuButton = actionBar.menuButton;
        mainMenuButton.OnClick += ClickMainMenu;
    }

    void OnEnable()
    {
        // Read again on every enable, because OnEnable can run before Init has cached the action
        // bar.
        actionBar = ((MenuManagerMain)menuManager).actionBar;
        actionBar.driveButton.gameObject.SetActive(true);
        actionBar.menuButton.gameObject.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {
        // Key presses are ignored unless this menu is the one currently open, so a popup on top
        // keeps the back key. The else binds to the inner if, so the menu key is only checked when
        // back was not pressed.
        if (menuManager.state == menuState)
            if (IsAndroidBackButtonPressed())
            {
                // Back to Title Screen
                Notifications.BackToTitleScreenNotification();
            }
            else if (IsAndroidMenuButtonPressed())
                ClickMainMenu();
    }

    public void PulseButtons()
    {
        driveButton.GetComponent<ButtonPulsar>().StartPulse();
        mainMenuButton.GetComponent<ButtonPulsar>().StartPulse();
    }

    void ClickMainMenu()
    {
        menuManager.OpenMenu(MenuManager.MenuState.MENU_MAIN_MENU);
        Notifications.TryToFireRateUsPopup();        
    }

    public override void Open()
    {
        base.Open();
    }

    public void BackToTitleScreen()
    {
        // Saving has to come first, because DestroyAllInstances drops GameManager and DataManager
        // right after.
        GameManager.Instance.SaveGame();
        DestroyAllInstances();
        Application.LoadLevel("AppReload");
    }

    public void EnterModeTutorialSMVSelectHeadquarter()
    {
        var mainMenu = (MenuManagerMain)menuManager;

        MapMenu mapViewerOverlay = mainMenu.mapViewer;
        mapViewerOverlay.FocusHeadQuarter();
        // Looks up the map marker for the city stored as the player's headquarter, so the map must
        // already hold that city.
        MapCity city = mapViewerOverlay.GetMapCity(DataManager.Instance.playerData.headquarter.city);
        city.Blink();
        // The action bar stays unclickable until ExitModeTutorialSMVSelectHeadquarter is called.
        actionBar.SetClickable(false);
    }

    public void ExitModeTutorialSMVSelectHeadquarter()
    {
        actionBar.SetClickable(true);
    }

    private void DestroyAllInstances()
    {
        // Each call clears a manager singleton so the reloaded scene builds fresh ones;
        // LoadingManager.Destroy, for example, only nulls its static reference.
        DataManager.Destroy();
        CustomTime.Destroy();
        LoadingManager.Destroy();
        AIManager.Destroy();
        GameManager.Destroy();
        OSServicesManager.Destroy();
        AppInitializer.Destroy();
    }
}
