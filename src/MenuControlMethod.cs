/*
 * Lets the player choose a steering method with three buttons: buttons, slider or tilt. Each
 * choice is written straight into DataManager settings, marks that a choice was made and refreshes
 * the highlighting. Confirm stays disabled until a choice is made in this menu, and confirming
 * saves the settings and closes the menu. Presentation builds hide the tilt option.
 */
using System;
using UnityEngine;

public class MenuControlMethod : MenuBase
{
	public tk2dUIItem buttonArrows;

	public tk2dUIItem buttonSlider;

	public tk2dUIItem buttonTilt;

	public GUIButton buttonConfirm;

	/// <summary>
	/// Starts false, so on opening no option is highlighted and confirm is off, even if a steering
	/// type is already stored.
	/// </summary>
	private bool hasSelected;

	private void Start()
	{
		this.buttonArrows.OnClick += new Action(this.ClickedArrows);
		this.buttonSlider.OnClick += new Action(this.ClickedSlider);
		this.buttonTilt.OnClick += new Action(this.ClickedTilt);
		// Assigned with = rather than +=, so it replaces any handler GUIButton already held.
		this.buttonConfirm.OnClick = new GUIButton.GUIButtonEvent(this.ClickedConfirm);
		this.updateElement();
	}

	protected override void Init()
	{
		base.Init();
		this.menuState = MenuManager.MenuState.DM_CONTROLMETHOD;
		if (DebugHelper.IsPresentationBuild)
		{
			this.buttonTilt.gameObject.SetActive(false);
		}
	}

	private void ClickedArrows()
	{
		DataManager.Instance.settings.steeringType = SettingData.SteeringType.Buttons;
		this.hasSelected = true;
		this.updateElement();
	}

	private void ClickedSlider()
	{
		DataManager.Instance.settings.steeringType = SettingData.SteeringType.Slider;
		this.hasSelected = true;
		this.updateElement();
	}

	private void ClickedTilt()
	{
		DataManager.Instance.settings.steeringType = SettingData.SteeringType.Gyroscope;
		this.hasSelected = true;
		this.updateElement();
	}

	private void ClickedConfirm()
	{
		DataManager.Instance.SaveConfigurationSettings();
		this.menuManager.CloseMenu(this.menuState, false);
	}

	public override void updateElement()
	{
		base.updateElement();
		((MenuManagerIngame)this.menuManager).gameplayScreen.showSteeringElements = true;
		this.buttonConfirm.enabled = this.hasSelected;
		// All three sprites are reset to the normal look first, so after the branch below only the
		// chosen one is highlighted.
		this.buttonArrows.GetComponent<tk2dSprite>().SetSprite("settings_arrow_normal");
		this.buttonSlider.GetComponent<tk2dSprite>().SetSprite("settings_arrow_normal");
		this.buttonTilt.GetComponent<tk2dSprite>().SetSprite("settings_arrow_normal");
		if (this.hasSelected)
		{
			SettingData.SteeringType steeringType = DataManager.Instance.settings.steeringType;
			if (steeringType != SettingData.SteeringType.Buttons)
			{
				if (steeringType != SettingData.SteeringType.Slider)
				{
					if (steeringType == SettingData.SteeringType.Gyroscope)
					{
						this.buttonTilt.GetComponent<tk2dSprite>().SetSprite("settings_arrow_selected");
					}
				}
				else
				{
					this.buttonSlider.GetComponent<tk2dSprite>().SetSprite("settings_arrow_selected");
				}
			}
			else
			{
				this.buttonArrows.GetComponent<tk2dSprite>().SetSprite("settings_arrow_selected");
			}
			// The gameplay screen is told about the steering type only once a choice exists.
			GameManager.Instance.gameplayScreen.UpdateSteeringType();
		}
	}
}
