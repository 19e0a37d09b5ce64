/*
 * Quits the application when the tk2d UI item on this object is clicked. When askBeforeClose is
 * set, it first shows a localized yes/no popup and quits only on the left button. Start overwrites
 * any closeButton assigned in the inspector with the item on this same object before subscribing,
 * so that component must be present here.
 */
using SmartLocalization;
using System;
using UnityEngine;

public class CloseApplicationOnClick : MonoBehaviour
{
	public tk2dUIItem closeButton;

	public PopupGenericMenu genericPopup;

	public bool askBeforeClose;

	private void Start()
	{
		this.closeButton = base.GetComponent<tk2dUIItem>();
		this.closeButton.OnClick += new Action(this.ClickedClose);
	}

	public void ClickedClose()
	{
		if (this.askBeforeClose)
		{
			this.InitGenericPopUp();
		}
		else
		{
			this.CloseApplication();
		}
	}

	private void InitGenericPopUp()
	{
		this.genericPopup.InitWithLeftRightButtons(LanguageManager.Instance.GetTextValue("Application.Close.Headline"), LanguageManager.Instance.GetTextValue("Application.Close.Text"), LanguageManager.Instance.GetTextValue("Button.Yes"), LanguageManager.Instance.GetTextValue("Button.No"), false);
		// The left button carries the Yes label, so only it quits. The right (No) button just
		// dismisses the popup.
		this.genericPopup.OnLeft += new PopupGenericMenu.PopupCallback(this.CloseApplication);
		this.genericPopup.OnRight += new PopupGenericMenu.PopupCallback(this.genericPopup.Close);
		this.genericPopup.Open();
	}

	private void CloseApplication()
	{
		UnityEngine.Debug.Log("Application quit");
		Application.Quit();
	}
}
