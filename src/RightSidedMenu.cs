/*
 * A side menu that, while open, narrows the map camera's viewport to a left strip and turns off
 * map touch. Closing it restores the full viewport and touch. Its map button opens the game menu.
 */
using UnityEngine;

public class RightSidedMenu : MenuBase {
	// MAP AREA
	public tk2dUIItem mapAreaButton;

	protected override void Init() {
		base.Init();
		menuType = MenuBase.MenuType.RIGHTSIDE;
		mapAreaButton.OnClick += GoToMap;
	}

	void GoToMap() {
		menuManager.OpenMenu(MenuManager.MenuState.MENU_GAME, false);
	}

	public override void Open()
	{
		base.Open();
		float gyroSlideArea = 0.30000007f;
		float sideMenuCheck = 0.5f;
		float sideMenuWidth = 0.6f;
		float sideMenuDiff = sideMenuWidth - sideMenuCheck;

		float zeroCheck = sideMenuDiff/gyroSlideArea;

		// The viewport width shrinks as the aspect drops below 1.6. At aspect 1.6 it is 0.6; at
		// 1.3 it is 0.6 - 0.3*(0.1/0.3) = 0.5.
		float finalMenu = sideMenuWidth - (1.6f - Camera.main.aspect) * zeroCheck;
		mapViewer.SetCameraViewport(new Rect(0,0,finalMenu,1));
		mapViewer.SetTouchEnabled(false);
	}

	public override void Close()
	{
		base.Close();
		
		mapViewer.SetCameraViewport(new Rect(0,0,1,1));
		mapViewer.SetTouchEnabled(true);
	}
}
