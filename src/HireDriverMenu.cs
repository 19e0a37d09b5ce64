/*
 * A right-side menu with a hire button and a close button. A hire click passes the first driver
 * not yet hired to OnDriverHired.
 */
using UnityEngine;

public class HireDriverMenu : MenuBase
{
	public delegate void HireDriverCallback(DriverData driver);

	public HireDriverCallback OnDriverHired;

	public tk2dUIItem driver1Button;

	public tk2dUIItem closeButton;

	private void Start()
	{
		driver1Button.OnClick += ClickedHireDriver;
		closeButton.OnClick += ClickedClose;
	}

	protected override void Init()
	{
		base.Init();
		menuState = MenuManager.MenuState.MENU_HIRE_DRIVER;
		menuType = MenuType.RIGHTSIDE;
	}

	private void ClickedHireDriver()
	{
		// Find returns the first match in list order. If every driver is already hired, the result
		// is null and null is passed to the callback.
		DriverData obj = DataManager.Instance.drivers.Find((DriverData x) => !x.hired);
		// The delegate is called directly, so OnDriverHired must be assigned first.
		OnDriverHired(obj);
	}

	private void ClickedClose()
	{
		menuManager.CloseMenu(menuState, false);
	}
}
