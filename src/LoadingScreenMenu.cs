/*
 * Screen shown while a level loads (LOADING_SCREEN). The menu managers and MenuTitle only show
 * and hide it; back does not close it.
 */
using UnityEngine;

public class LoadingScreenMenu : MenuBase
{
	protected override void Init()
	{
		base.Init();
		menuState = MenuManager.MenuState.LOADING_SCREEN;
	}

	protected override void ClickBack()
	{
		// Loading can not be left.
	}
}
