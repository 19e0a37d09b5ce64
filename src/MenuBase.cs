/*
 * Base for every menu screen. Open runs a one-time Init, shows the object, takes over the shared
 * action bar buttons, refreshes and raises OnOpen; Close raises OnClose and hides it. Each frame
 * the Escape key acts as back. HideOnState lets the manager hide or reshow the menu as states
 * change.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuBase : MonoBehaviour
{
	//======= Actions ========//
	public delegate void MenuCallback();
	public MenuCallback OnOpen;
	public MenuCallback OnClose;
	public MenuCallback OnBack;
	public MenuCallback OnDrive;
	
	//======= Vars ========//
	[HideInInspector]public MenuManager.MenuState menuState;
	public enum MenuType
	{
		DEFAULT, POPUP, RIGHTSIDE
	}
	public MenuType menuType = MenuType.DEFAULT;
	protected bool inited = false;
	
	protected tk2dUIItem backButton;
	protected tk2dUIItem driveButton;

	//======= Class access ========//
	private MenuManager _menuManager;
	private MapMenu _mapViewer;



	//======= PROPERTIES ==========//
	public MenuManager menuManager { get
		{ 
			// Retried on each access until found, then cached.
			if(_menuManager == null) _menuManager = FindObjectOfType<MenuManager>(); 
			return _menuManager;
		} }

	public MapMenu mapViewer { get
		{ 
			if(_mapViewer == null) _mapViewer = FindObjectOfType<MapMenu>(); 
			return _mapViewer;
		} }

	public List<MenuManager.MenuState> hideOnStates;

	//		===========		default functions	==============		//
	
	protected virtual void OnEnable()
	{

	}

	protected virtual void OnDisable()
	{
		
	}

	void CallInit()
	{
		// Keeps Init to a single run however many times Open is called.
		if(inited)return;
		Init();
		inited = true;	
	}

	protected virtual void Init()
	{
	}

	#region Open
	public virtual void Open (MenuManager.MenuState state)
	{
		menuState = state;
		Open ();
	}

	public virtual void Open ()
	{
		CallInit ();
		gameObject.SetActive (true);
	
		AddActionBarListener ();
		updateElement();
		if (OnOpen != null) 
			OnOpen ();
	}
	#endregion

	#region Close
	public virtual void Close()
	{
		// OnClose fires while the object is still active.
		if (OnClose != null) 
			OnClose ();
		gameObject.SetActive(false);
	}
	#endregion

	#region Update menus
	protected void Update()
	{
		if (IsAndroidBackButtonPressed ()) 
		{
			ClickBack();
		}
	}
	
	public virtual void updateElement()
	{}
	
	public static void UpdateMenus()
	{
		// FindObjectsOfType skips inactive objects, so only menus currently shown are refreshed.
		MenuBase[] menus = FindObjectsOfType<MenuBase> ();
		foreach (MenuBase menu in menus) 
		{
			menu.updateElement();
		}
	}
	#endregion

	/// <summary>
	/// Checks whether the back button was released this frame
	/// </summary>
	/// <returns><c>true</c>, if the android back button was pressed, <c>false</c> otherwise.</returns>
	public static bool IsAndroidBackButtonPressed()
	{
		return Input.GetKeyUp(KeyCode.Escape);
	}

	public static bool IsAndroidMenuButtonPressed()
	{
		return Input.GetKeyUp(KeyCode.Menu) || Input.GetKeyUp(KeyCode.M);
	}
	
	protected virtual void ClickBack()
	{
		// close menu with no save
		if(menuManager.state.Equals(menuState))
		{
			menuManager.CloseMenu(menuState, false);
			
			if(OnBack != null) OnBack();
		}
	}
	protected virtual void ClickDrive()
	{
		
		menuManager.OpenMenu(MenuManager.MenuState.DRIVING_MODE, true);
		
		NotificationsDrivingmode.ResumeTutorial();
	}

	public void HideOnState(MenuManager.MenuState state)
	{
		if(hideOnStates.Contains(state))
		{
			// Listeners are dropped only for a menu that was showing; hiding an already hidden
			// menu leaves the action bar alone.
			if(gameObject.activeInHierarchy)
			{
				RemoveActionBarListener();
				gameObject.SetActive(false);
			}
			
			if(menuType == MenuType.RIGHTSIDE)
			{
				// A right-side menu gives the map camera the full screen back when hidden.
				mapViewer.SetCameraViewport(new Rect(0f,0f,1f,1f));
			}
		}
		else if(state == menuState)
		{
			gameObject.SetActive(true);
			AddActionBarListener();
			updateElement();
		}
	}

	private void SetChildsActive(bool active)
	{
		for(int i=0; i<this.transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActive(active);
		}
	}
	
	public void AddActionBarListener()
	{
		// Exact type check: only a MenuManagerMain itself, not a subclass, supplies the buttons;
		// otherwise the previously stored buttons are reused.
		if(menuManager && menuManager.GetType() == typeof(MenuManagerMain))
		{
			ActionBar actBar = ((MenuManagerMain)menuManager).actionBar;
			backButton = actBar.backButton;
			driveButton = actBar.driveButton;
		}
		if(backButton)
		{
			// Clearing existing listeners first leaves this menu as the only handler of the shared
			// buttons. It also prevents duplicate handlers when Open or HideOnState runs again.
			backButton.RemoveOnClickListeners();
			backButton.OnClick += ClickBack;
		}
		if(driveButton) 
		{
			driveButton.RemoveOnClickListeners();
			driveButton.OnClick += ClickDrive;
		}
	}
	public void RemoveActionBarListener()
	{
		if(backButton) backButton.OnClick -= ClickBack;
		if(driveButton) driveButton.OnClick -= ClickDrive;
	}
}
