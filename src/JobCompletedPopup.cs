using UnityEngine;

public class JobCompletedPopup : PopupMenu
{
	protected override void Init()
	{
		base.Init();
		menuState = MenuManager.MenuState.POPUP_JOB_SUMMARY;
		closeButton.OnClick += ClickedClose;
	}

	private void ClickedClose()
	{
		menuManager.CloseMenu(menuState, false);
	}

	public override void Open()
	{
		base.Open();
	}
}
