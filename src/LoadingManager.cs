/*
 * Lazily created singleton that survives scene loads and moves the game between the street map and
 * the driving mode. It keeps currentState in step with which scenes are loaded. A menu manager
 * registers through SetupMenuManager when its scene starts, and the method opens the right first
 * menu. PauseDrivingMode loads the street map on top of a hidden driving scene (state BOTH), and
 * LoadDrivingMode later brings that scene back. ExitDrivingMode and a load from STREETMAP replace
 * the scenes entirely instead.
 */
using UnityEngine;
using System.Collections;
using SmartLocalization;


public sealed class LoadingManager : MonoBehaviour
{
    /// <summary>
    /// sceneDrivingmode is only assigned in PauseDrivingMode, and the BOTH branch of
    /// LoadDrivingMode and the additive load depend on it.
    /// </summary>
    GameObject sceneDrivingmode, sceneAppStart;

    public MenuManagerMain mainMenu = null;
    public MenuManagerIngame drivingmodeMenu = null;
    public LoadState currentState;

    public bool reloadDrivingMode = false;


    /// <summary>
    /// BOTH means the driving scene is still loaded but deactivated while the street map runs above
    /// it.
    /// </summary>
    public enum LoadState
    {
        NONE,
        STREETMAP,
        DRIVING_MODE,
        BOTH,
    }

    static LoadingManager instance = null;

    public static LoadingManager Instance
    {
        get
        {
            if (instance == null)
            {
                var obj = new GameObject("LoadingManager");
                // The object is kept across scene loads, so the state survives the switches
                // between AppStart, StreetmapViewer and DrivingMode.
                DontDestroyOnLoad(obj);
                instance = obj.AddComponent<LoadingManager>();
                instance.Init();
            }
            return instance;
        }
    }

    void Awake()
    {
        // A second LoadingManager, for example one placed in a reloaded scene, removes itself so
        // the first instance stays the only one.
        if (instance != null && !instance.Equals(this))
        {
            DestroyImmediate(gameObject);
            return;
        }
    }

    public static void Destroy()
    {
        // Only the static reference is cleared. The next Instance access creates a new object and
        // resets its state to NONE.
        instance = null;
    }

    public void Init()
    {
        currentState = LoadState.NONE;
        QualitySettings.SetQualityLevel(0, true);
    }

    public void SetupMenuManager(MenuManager menuManager)
    {
        GameObject tempLoadingScreen = GameObject.Find("TempLoadingScreen");
        // The temporary loading screen is removed as soon as any menu manager registers.
        DestroyImmediate(tempLoadingScreen);
        
        Debug.Log("Setup: " + menuManager + " - current state: " + currentState);
        if (menuManager.GetType() == typeof(MenuManagerMain))
        {
            RenderSettings.fog = false;
            QualitySettings.SetQualityLevel(3);
            mainMenu = (MenuManagerMain)menuManager;
            
            // On first start (NONE) or a full reload (STREETMAP), the headquarter picker opens
            // while that tutorial step is pending, and the game menu opens otherwise. With BOTH,
            // the map was loaded over a paused drive. No case matches DRIVING_MODE.
            switch (currentState)
            {
                case LoadState.NONE:
                case LoadState.STREETMAP:
                    currentState = LoadState.STREETMAP;
                    if (DataManager.Instance.playerData.tutorialState == PlayerData.TutorialState.HEADQUARTER)
                        menuManager.OpenMenu(MenuManager.MenuState.MENU_CHOOSE_HEADQUARTER);
                    else
                        menuManager.OpenMenu(MenuManager.MenuState.MENU_GAME);
                    break;
                case LoadState.BOTH:
                    menuManager.OpenMenu(MenuManager.MenuState.MENU_GAME, true);
                    break;
            }
        }
        else
        {
            drivingmodeMenu = (MenuManagerIngame)menuManager;
            currentState = LoadState.DRIVING_MODE;
        }
    }

    public void LoadDrivingMode()
    {
        // reloadDrivingMode forces a full scene load even when the state would take the resume
        // path, and it is reset here so it applies once.
        if ((currentState == LoadState.STREETMAP) || reloadDrivingMode)
        {
            Debug.Log("Load level DrivingMode sync");
            reloadDrivingMode = false;
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
            UnityEngine.Application.LoadLevel("DrivingMode");
            Debug.Log("Load level DrivingMode done");
        }
        else if (currentState == LoadState.BOTH)
        {
            // In BOTH, the additive street map is thrown away and the hidden driving scene is
            // switched back on with fog, tiles and game time resumed.
            DestroyImmediate(GameObject.Find("StreetmapViewer"));
            sceneDrivingmode.SetActive(true);
            RenderSettings.fog = true;

            if (TerrainManager.Inst != null)
            {
                Debug.Log("STARTED UPDATE TILES");
                TerrainManager.Inst.StartUpdateTiles();
            }
            else
                Debug.LogError("No Instance of Terrainmanager available! There must be a bug!");

            GameManager.Instance.ResumeGame(true);
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }

        // This is set on both paths. A call in any other state only relabels the state and loads
        // nothing.
        currentState = LoadState.DRIVING_MODE;
    }

    public void PauseDrivingMode()
    {
        DeviceSpecs.SetResolutionFromPreset(SettingData.Resolution.High);
        drivingmodeMenu.OpenMenu(MenuManager.MenuState.LOADING_SCREEN, true);

        // The driving scene is located before the street map loads so that the coroutine can
        // deactivate it.
        sceneDrivingmode = GameObject.Find("Drivingmode");
        currentState = LoadState.BOTH;
        StartCoroutine(LoadStreetMapAsyncAdditive());
    }

    public void ExitDrivingMode()
    {
        drivingmodeMenu.OpenMenu(MenuManager.MenuState.LOADING_SCREEN, true);

        currentState = LoadState.STREETMAP;
        StartCoroutine(LoadStreetMapAsync());
    }

    private IEnumerator LoadStreetMapAsyncAdditive()
    {
        Debug.Log("Load AppStart");
        UnityEngine.Application.LoadLevelAdditive("AppStart");
        Debug.Log("Load AppStart done");

        // Unity finishes a plain LoadLevelAdditive on the next frame, so the wait lets AppStart
        // arrive before tiles are unloaded and the drive is hidden.
        yield return new WaitForEndOfFrame();
        TerrainManager.Inst.UnloadSurroundingTiles();
        sceneDrivingmode.SetActive(false);

        yield return new WaitForEndOfFrame();

        Debug.Log("Load level StreetmapViewer async additive");
        AsyncOperation async = UnityEngine.Application.LoadLevelAdditiveAsync("StreetmapViewer");
        yield return async;

        Debug.Log("Load level StreetmapViewer async additive done");
    }

    private IEnumerator LoadStreetMapAsync()
    {
        Debug.Log("Load AppStart");
        UnityEngine.Application.LoadLevel("AppStart");
        Debug.Log("Load AppStart done");

        yield return new WaitForEndOfFrame();

        Debug.Log("Load level StreetmapViewer async additive");
        // Not additive, so StreetmapViewer replaces AppStart and everything else that is not kept
        // across loads.
        AsyncOperation async = UnityEngine.Application.LoadLevelAsync("StreetmapViewer");
        yield return async;

        if (async.isDone)
        {
            System.GC.Collect();
        }

        Debug.Log("Load level StreetmapViewer async additive done");
    }
}
