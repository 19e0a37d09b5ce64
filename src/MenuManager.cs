using System.Collections.Generic;
using UnityEngine;

public abstract class MenuManager : MonoBehaviour
{
    public LoadingScreenMenu loadingScreen = null;
    public PopupGenericMenu genericPopup = null;
    public IconPopUpMenu iconPopUp = null;
    public ProgressPopUpMenu progressPopup = null;
    public BlackBlendMenu blackBlendScreen = null;

    // Add your full child MenuItem that has a state as child like
    // MenuCity --> MenuCityJobs, MenuCityGarage, MenuCityState...
    // MenuMainMenu --> MenuHireDrive, MenuDriver, MenuPlayer....
    //
    // The last state in the list is the current state
    public List<MenuState> menuStates = null;

    // States the Game / MenuManager can be in
    // please keep in sync with MenuManager prefab in editor!
    public enum MenuState
    {
        DEFAULT,
        MENU_TITLE,
        MENU_SETTINGS,
        MENU_INTRODUCTION,
        MENU_NEW_PROFILE,
        MENU_CHOOSE_HEADQUARTER,
        MENU_CREDITS,
        MENU_GAME,
        MENU_MAIN_MENU,
        MENU_CITY,
        MENU_CITY_JOBS,
        MENU_CITY_GARAGE,
        MENU_CITY_GARAGE_MOVE,
        MENU_TRUCKSHOP,
        MENU_TRUCKSHOP_DETAIL,
        MENU_HIRE_DRIVER,
        MENU_DRIVER,
        MENU_PLAYER,
        ACCEPTED_JOB,
        MENU_SHOP,
        MENU_COMPANY,
        POPUP_BUILDGARAGE,
        POPUP_GENERIC,
        POPUP_ICON,
        POPUP_JOB_SUMMARY,
        POPUP_PROGRESS,
        POPUP_BUYTRUCK,
        LOADING_SCREEN,
        BLACKBLEND_SCREEN,
        DRIVING_MODE,
        DM_CONTROLMETHOD,
        DM_COMPLETED_JOB,
        DM_INTRODUCTION,
        DM_TUTORIAL_TRAILER,
        DM_TUTORIAL_NAVI,
        DM_TUTORIAL_COMPANY_AREA,
        DM_TUTORIAL_DETACH,
        DM_TUTORIAL_COMPLETE,
        MENU_LICENSE,
        POPUP_LICENSE,
        POPUP_RATE_US,
        DM_SPECIAL
    }

    virtual protected void Start()
    {
        Init();

        // close any open menu
        MenuBase[] menus = FindObjectsOfType<MenuBase>();
        foreach( MenuBase menuItem in menus)
        {
            menuItem.Close();
        }

        LoadingManager.Instance.SetupMenuManager(this);
    }

    private void Init()
    {
        menuStates = new List<MenuState>();
    }

    public MenuState state
    {
        get
        {
            if ( menuStates.Count > 0 )
                return menuStates[ menuStates.Count - 1];
            return MenuState.DEFAULT;
        }
    }

    public bool isSplitScreen
    {
        get
        {
            if(menuStates.Contains(MenuState.MENU_CITY_GARAGE) ||
               menuStates.Contains(MenuState.MENU_CITY_JOBS)   ||
               menuStates.Contains(MenuState.MENU_DRIVER) )
               return true;
            return false;
        }
    }

    public bool isPopupOpen
    {
        get
        {
            if(menuStates.Contains(MenuState.POPUP_GENERIC)  ||
               menuStates.Contains(MenuState.POPUP_ICON)     ||
               menuStates.Contains(MenuState.POPUP_PROGRESS) ||
               menuStates.Contains(MenuState.POPUP_JOB_SUMMARY) ||
               menuStates.Contains(MenuState.POPUP_BUILDGARAGE) )
               return true;
            return false;
        }
    }

    // used to deactivate all menu and open a new. Is commend iteself. "clearAll".
    public void OpenMenu(MenuState menuState, bool directCall = true)
    {
        // close all menues
        for ( int i = menuStates.Count; i > 0; i--)
        {
            ExitMenuState(menuStates[i-1]);
        }

        // reset stack
        menuStates = new List<MenuState>();

        // open new menu
        menuStates.Add(menuState);
        EnterMenuState(menuState, directCall);

        DebugMenuStack();
    }

    // used to remove ONE MenuState. the last one is searched.
    public void CloseMenu(MenuState menuState, bool firstOcc = false)
    {
        // remove last occurrence of state until we find one or no one
        int index = firstOcc ? menuStates.FindIndex(delegate(MenuState x) {return x == menuState; }) :
                               menuStates.FindLastIndex(delegate(MenuState x) {return x == menuState; });

        if ( index == -1)
        {
            Debug.LogWarning("Cant close menu: " + menuState.ToString());
        }
        else
        {
            // close all submenus of found state
            CloseMenuStack(index);
        }

        // enter state before last state list entry
        EnterMenuState(state, false);

        DebugMenuStack();
    }

    // used to completly remove a menu from the stack no matter where it is
    public void RemoveMenu(MenuState menuState)
    {
        List<MenuState> tempMenuStates = new List<MenuState>();

        foreach( MenuState state in menuStates)
        {
            if ( state == menuState)
            {
                ExitMenuState(state);
            }
            else
            {
                tempMenuStates.Add(state);
            }
        }

        menuStates = tempMenuStates;
    }

    // close stack till the menuState is on the top
    private void CloseMenuStack(int index)
    {
        if ( index >= menuStates.Count)
        {
            Debug.LogError("No Stack to close! try to close: " + index);
            return;
        }

        int count = menuStates.Count - index;

        // close singly and reverse order
        List<MenuState> closeState = menuStates.GetRange( index, count);
        closeState.Reverse();

        foreach (MenuState state in closeState)
        {
            ExitMenuState(state);
        }

        menuStates.RemoveRange(index, count);
    }

    // opens a subMenu. when parent menu is in
    public void OpenSubMenu( MenuState menuState, MenuState parentState = MenuState.DEFAULT)
    {
        // search last occurrence of parentstate that state is submenu
        if ( parentState != MenuState.DEFAULT)
        {
            int index = menuStates.FindLastIndex( delegate(MenuState x) { return x == parentState; });

            if ( index == -1)
            {
                Debug.LogError("Parent menu " + parentState + " is not open when try to open " + menuState);
            }
            else
            {
                // close all submenus that are open - we do not use CloseMenu because the plan says to close also first occ
                index = index + 1;
                if ( index < menuStates.Count )
                    CloseMenuStack(index);
            }
        }

        if ( parentState != MenuState.DEFAULT &&
             menuStates.Contains(menuState))
        {
            // there is a inconsistance found because when we have a parent state the stack should be consistent
            // this call of ShowMenu has not been ordered in the right way (closed after open)
            Debug.Log("MenuStack inconsistent! Menu " + menuState + " already opened!");
        }

        // push new state/menu on the stack
        menuStates.Add(menuState);

        DebugMenuStack();

        // let MenuManager operate on enter state
        EnterMenuState(menuState);
    }

    // Transition to new states by overriding this functions
    virtual protected void EnterMenuState(MenuState menuState, bool directCall = true)
    {
        DebugMenuStack("Enter");
    }

    // Override this function to hook into the exit state code
    virtual protected void ExitMenuState(MenuState menuState)
    {
        DebugMenuStack("Exit");
    }

    private void DebugMenuStack(string debugStr = "")
    {
        string str = string.Empty;
        for( int i = 0; i < menuStates.Count-1; i++)
        {
            str += menuStates[i].ToString() + " - ";
        }
        str += state.ToString();

        Debug.Log(debugStr + " MenuStack: " + str);
    }    
}
