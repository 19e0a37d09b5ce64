/*
 * Asks the player to rate the game. Init wires three buttons and fills localized labels. Later
 * stores the current time in seconds since the Unix epoch and sets rateUsVersion to -1. Yes and No
 * instead clear that time and store the current game version, and Yes also opens the store page.
 * Later and Yes close the menu only while the manager's state is this popup.
 */
using SmartLocalization;
using System;
using UnityEngine;

public class PopupRateUs : MenuBase
{
	public tk2dUIItem LaterButton;

	public tk2dUIItem YesButton;

	public tk2dUIItem NoButton;

	public tk2dTextMesh titleLabel;

	public tk2dTextMesh messageLabel;

	public tk2dTextMesh YesLabel;

	public tk2dTextMesh NoLabel;

	public tk2dTextMesh LaterLabel;

	private string marketURLAndroid;

	private string marketURLApple;

	private void Awake()
	{
		// The store address is chosen once, at Awake, by whether this is a distribution build.
		this.marketURLAndroid = ((!DebugHelper.IsDistributionBuild) ? "market://details?id=com.example.testapp" : "market://details?id=com.example.trucksim");
		this.marketURLApple = ((!DebugHelper.IsDistributionBuild) ? "itmss://itunes.apple.com/app/id000000001" : "itmss://itunes.apple.com/us/app/trucksim/id000000000");
	}

	protected override void Init()
	{
		base.Init();
		this.menuState = MenuManager.MenuState.POPUP_RATE_US;
		this.LaterButton.OnClick += new Action(this.OnLater);
		this.YesButton.OnClick += new Action(this.OnYes);
		this.NoButton.OnClick += new Action(this.OnNo);
		LanguageManager instance = LanguageManager.Instance;
		this.titleLabel.text = instance.GetTextValue("Notification.RatingPopup.Header");
		this.messageLabel.text = instance.GetTextValue("Notification.RatingPopup.Body");
		this.YesLabel.text = instance.GetTextValue("Button.Yes");
		this.NoLabel.text = instance.GetTextValue("Button.No");
		this.LaterLabel.text = instance.GetTextValue("Button.Later");
	}

	protected override void ClickBack()
	{
		// Back acts only while this popup is the manager's current state, and then counts as
		// Later.
		if (this.menuManager.state == this.menuState)
		{
			base.ClickBack();
			this.OnLater();
		}
	}

	private void OnLater()
	{
		UnityEngine.Debug.Log("PopupRateUs::OnLater()");
		DataManager instance = DataManager.Instance;
		// Whole seconds since 1970-01-01 UTC. For example, one day after the epoch gives 86400.
		instance.playerData.rateUsLast = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
		// -1 marks a postponed answer, unlike Yes and No, which store the current game version.
		instance.playerData.rateUsVersion = -1f;
		if (this.menuManager != null && this.menuManager.state == this.menuState)
		{
			this.menuManager.CloseMenu(this.menuState, false);
		}
	}

	private void OnYes()
	{
		UnityEngine.Debug.Log("PopupRateUs::OnYes()");
		DataManager instance = DataManager.Instance;
		instance.playerData.rateUsLast = 0;
		instance.playerData.rateUsVersion = instance.GameVersion;
		UnityEngine.Debug.Log("PopupRateUs::OnYes() Trying to open fancy store listing");
		Application.OpenURL(this.marketURLAndroid);
		if (this.menuManager != null && this.menuManager.state == this.menuState)
		{
			this.menuManager.CloseMenu(this.menuState, false);
		}
	}

	private void OnNo()
	{
		UnityEngine.Debug.Log("PopupRateUs::OnNo()");
		if (this.menuManager != null)
		{
			this.menuManager.CloseMenu(this.menuState, false);
		}
		DataManager instance = DataManager.Instance;
		// Zero time plus the current version records a final answer, the same as Yes.
		instance.playerData.rateUsLast = 0;
		instance.playerData.rateUsVersion = instance.GameVersion;
		if (this.menuManager != null && this.menuManager.state == this.menuState)
		{
			this.menuManager.CloseMenu(this.menuState, false);
		}
	}
}
