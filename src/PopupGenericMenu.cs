/*
 * A reusable popup with a headline, a message and either one centre button or a left and right
 * pair. Callers first call InitWithCenterButton or InitWithLeftRightButtons, which reset all
 * callbacks and set the texts. They then assign the callbacks they need and open POPUP_GENERIC. A
 * button click closes the popup and then runs that side's plain callback, followed by its
 * parameter callback with DataParameter.
 */
using MenuState = MenuManager.MenuState;
using UnityEngine;
using SmartLocalization;

public class PopupGenericMenu : PopupMenu
{
	public enum ButtonConfig
	{
		BUTTONS_CENTER,
		BUTTONS_LEFTRIGHT,
	}

	public delegate void PopupCallback();
	public PopupCallback OnCenter = null;
	public PopupCallback OnLeft = null;
	public PopupCallback OnRight = null;

	/// <summary>
	/// These callbacks receive DataParameter. SetPopup clears them together with DataParameter.
	/// </summary>
	public delegate void PopupCallbackParameter(object _dataParam);
	public PopupCallbackParameter OnCenterParam = null;
	public PopupCallbackParameter OnLeftParam = null;
	public PopupCallbackParameter OnRightParam = null;
	public object DataParameter {get;set;}

	public tk2dTextMesh headlineLabel;
	public tk2dTextMesh messageText;
	
	public tk2dUIItem buttonCenter;
	public tk2dUIItem buttonLeft;
	public tk2dUIItem buttonRight;

	public tk2dTextMesh buttonCenterLabel;
	public tk2dTextMesh buttonLeftLabel;
	public tk2dTextMesh buttonRightLabel;


	//----------------------------------------------------------------------------/
	// Init
	//----------------------------------------------------------------------------/
	protected override void Init()
	{
		base.Init();
		menuState = MenuState.POPUP_GENERIC;
		buttonCenter.OnClick += ClickedCenterButton;
		buttonLeft.OnClick += ClickedLeftButton;
		buttonRight.OnClick += ClickedRightButton;
	}

	public void InitWithCenterButton(string headline, string message, string buttonText, bool closeButtonEnabled = false)
	{
		SetPopup(headline, message, closeButtonEnabled, ButtonConfig.BUTTONS_CENTER, buttonText);
	}

	public void InitWithLeftRightButtons(string headline, string message, string leftButtonText, string rightButtonText, bool closeButtonEnabled = false)
	{
		SetPopup(headline, message, closeButtonEnabled, ButtonConfig.BUTTONS_LEFTRIGHT, leftButtonText, rightButtonText);
	}

	protected void Update()
	{
		base.Update();

		// While the state is DM_COMPLETED_JOB, the Android back button also pauses the game.
		if (MenuBase.IsAndroidBackButtonPressed() && menuManager.state == MenuManager.MenuState.DM_COMPLETED_JOB)
		{
			GameManager.Instance.PauseGame();
		}
	}

	//----------------------------------------------------------------------------/
	// Set Popup All
	//----------------------------------------------------------------------------/
	private void SetPopup(string headline, string message, bool closeButtonEnabled, ButtonConfig type, params string[] buttonTexts)
	{
		// Every callback, including the base OnClose and OnBack, is cleared so an earlier popup's
		// handlers cannot fire. Anything assigned before an Init call is therefore lost.
		OnCenter = null;
		OnLeft = null;
		OnRight = null;
		OnClose = null;
		OnBack = null;

		OnCenterParam = null;
		OnLeftParam = null;
		OnRightParam = null;
		DataParameter = null;

		headlineLabel.text = headline;
		headlineLabel.Commit();

		messageText.text = message;
		messageText.Commit();

		closeButton.gameObject.SetActive(closeButtonEnabled);

		// buttonTexts needs one entry for the centre layout and two for left and right. Fewer
		// entries throw an IndexOutOfRangeException.
		switch (type)
		{
		case ButtonConfig.BUTTONS_CENTER:
			buttonCenter.gameObject.SetActive(true);
			buttonCenterLabel.text = buttonTexts[0];
			buttonCenterLabel.Commit();
			buttonLeft.gameObject.SetActive(false);
			buttonRight.gameObject.SetActive(false);
			break;
		
		case ButtonConfig.BUTTONS_LEFTRIGHT:
			buttonCenter.gameObject.SetActive(false);
			buttonLeft.gameObject.SetActive(true);
			buttonLeftLabel.text = buttonTexts[0];
			buttonLeftLabel.Commit();
			buttonRight.gameObject.SetActive(true);
			buttonRightLabel.text = buttonTexts[1];
			buttonRightLabel.Commit();
			break;
		}
	}


	//----------------------------------------------------------------------------/
	// PopupMenu Interface
	//----------------------------------------------------------------------------/
	private void ClickedCenterButton()
	{
		if (menuManager != null)
		{
			// The popup closes before the callback runs, so a callback that opens a popup again is
			// not undone by this close.
			menuManager.CloseMenu(menuState, false);
		}

		if (OnCenter != null)
		{
			OnCenter();
		}
		// If both callbacks are set, both run, with the plain one first.
		if (OnCenterParam != null)
		{
			OnCenterParam(DataParameter);
		}
	}

	private void ClickedLeftButton()
	{
		if (menuManager != null)
		{
			menuManager.CloseMenu(menuState, false);
		}

		if (OnLeft != null)
		{
			OnLeft();
		}
		if (OnLeftParam != null)
		{
			OnLeftParam(DataParameter);
		}
	}

	private void ClickedRightButton()
	{
		if (menuManager != null)
		{
			menuManager.CloseMenu(menuState, false);
		}

		if (OnRight != null)
		{
			OnRight();
		}
		if (OnRightParam != null)
		{
			OnRightParam(DataParameter);
		}
	}
}
