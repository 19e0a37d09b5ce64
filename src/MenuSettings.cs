/*
 * Drives the settings menu. Each option button writes one field of DataManager.Instance.settings
 * and then calls the matching Set method. That method repaints the whole button group from the
 * stored value, so the selected mark always follows the data rather than the click. Init wires the
 * buttons and repaints every group once, so the menu opens showing the saved choices. Settings are
 * persisted on close, on back, on drive and through the OnClose subscription to SaveSettings,
 * which also reports the chosen options to analytics.
 */
using System;
using UnityEngine;
using SmartLocalization;

public class MenuSettings : MenuBase {
	
	/// <summary>
	/// Sprite ids for the marked and unmarked state, shared by every option group in this menu.
	/// </summary>
	public const int ID_ARROW_SELECTED = 31;
	public const int ID_ARROW_NORMAL = 26;

	/// <summary>
	/// Declared with new, so it hides the inherited member of the same name, and code in MenuBase
	/// keeps using its own.
	/// </summary>
	public new tk2dUIItem closeButton;
	public GameObject volumePin;
    public GameObject sfxPin;
	public tk2dUIItem steeringArrows;
	public tk2dUIItem steeringTilt;
	public tk2dUIItem steeringSlider;
	public tk2dUIItem graphicsHigh; 
	public tk2dUIItem graphicsMedium;
	public tk2dUIItem graphicsLow;
	public tk2dUIItem resolutionHigh;
	public tk2dUIItem resolutionMedium;
	public tk2dUIItem resolutionLow;
	public tk2dUIItem speedKm;
	public tk2dUIItem speedMile;
	public tk2dUIItem creditsButton;
	public tk2dTextMesh resolutionLabelLow;
	public tk2dTextMesh resolutionLabelMedium;
	public tk2dTextMesh resolutionLabelHigh;
	
	/// <summary>
	/// Set in Init, so it refers to the most recently initialized instance.
	/// </summary>
	public static MenuSettings Singleton;

	protected override void Init () {
		base.Init ();
		Singleton = this;
		menuState = MenuManager.MenuState.MENU_SETTINGS;
		// The localized "Percent" text is used as a format string, so it needs a {0} placeholder
		// to show 50, 75 or 100. Malformed braces make string.Format throw.
		resolutionLabelLow.text = string.Format(LanguageManager.Instance.GetTextValue("Percent") , 50);
        resolutionLabelMedium.text = string.Format(LanguageManager.Instance.GetTextValue("Percent"), 75);
        resolutionLabelHigh.text = string.Format(LanguageManager.Instance.GetTextValue("Percent"), 100);

		closeButton.OnClick += ClickedClose;
		steeringArrows.OnClick += ArrowsClicked;
		steeringTilt.OnClick += TiltClicked;
		steeringSlider.OnClick += SliderClicked;
		graphicsHigh.OnClick += HighGraphicsClicked;
		graphicsMedium.OnClick += MediumGraphicsClicked;
		graphicsLow.OnClick += LowGraphicsClicked;
		resolutionHigh.OnClick += HighResolutionClicked;
		resolutionMedium.OnClick += MediumResolutionClicked;
		resolutionLow.OnClick += LowResolutionClicked;
		speedKm.OnClick += KmClicked;
		speedMile.OnClick += MileClicked;
		creditsButton.OnClick += CreditsClicked;
		// Subscribing here makes SaveSettings, with its analytics events, run whenever the menu
		// raises OnClose.
		OnClose += SaveSettings;

		// Repainting after wiring makes the opened menu show the stored choices instead of the
		// sprites set up in the scene.
		SetSteeringType();
		SetGraphicsQuality();
		SetResolutionButtons();
		SetDistanceMeasurement();

        if (DebugHelper.IsPresentationBuild)
        {
            // Only the button is hidden. A stored Gyroscope value is left unchanged and still
            // marked by SetSteeringType.
            steeringTilt.gameObject.SetActive(false);
        }
	}

	private void ClickedClose () {
		menuManager.CloseMenu(menuState, false);
		// The close button saves directly after closing, on top of the OnClose subscription.
		DataManager.Instance.SaveConfigurationSettings();
	}

	/// <summary>
	/// Back and drive leave the menu by other routes, so these overrides save there as well to keep
	/// changes made before leaving.
	/// </summary>
	protected override void ClickBack () {
		base.ClickBack ();
		DataManager.Instance.SaveConfigurationSettings();
	}

	protected override void ClickDrive () {
		base.ClickDrive ();
		DataManager.Instance.SaveConfigurationSettings();
	}

	/// <summary>
	/// Every option handler follows the same pattern: store the value first, then repaint its group
	/// from the stored value.
	/// </summary>
	public void ArrowsClicked () {
		DataManager.Instance.settings.steeringType = SettingData.SteeringType.Buttons;
		SetSteeringType();
	}
	
	public void TiltClicked () {
		DataManager.Instance.settings.steeringType = SettingData.SteeringType.Gyroscope;
		SetSteeringType();
	}

	public void SliderClicked () {
		DataManager.Instance.settings.steeringType = SettingData.SteeringType.Slider;
		SetSteeringType();
	}
	
	public void HighGraphicsClicked () {
		DataManager.Instance.settings.graphicQuality = SettingData.GraphicQuality.High;
		SetGraphicsQuality();
	}
	
	public void MediumGraphicsClicked () {
		DataManager.Instance.settings.graphicQuality = SettingData.GraphicQuality.Medium;
		SetGraphicsQuality();
	}
	
	public void LowGraphicsClicked () {
		DataManager.Instance.settings.graphicQuality = SettingData.GraphicQuality.Low;
		SetGraphicsQuality();
	}
	
	public void HighResolutionClicked () {
		DataManager.Instance.settings.resolution = SettingData.Resolution.High;
		SetResolutionButtons();
	}
	
	public void MediumResolutionClicked () {
		DataManager.Instance.settings.resolution = SettingData.Resolution.Medium;
		SetResolutionButtons();
	}
	
	public void LowResolutionClicked () {
		DataManager.Instance.settings.resolution = SettingData.Resolution.Low;
		SetResolutionButtons();
	}
	
	public void KmClicked () {
		DataManager.Instance.settings.useKilometer = true;
		SetDistanceMeasurement();
	}
	
	public void MileClicked () {
		DataManager.Instance.settings.useKilometer = false;
		SetDistanceMeasurement();
	}

	/// <summary>
	/// Opens credits as a sub-menu, so this menu is not closed through ClickedClose and nothing is
	/// saved at this point.
	/// </summary>
	public void CreditsClicked () {
		menuManager.OpenSubMenu(MenuManager.MenuState.MENU_CREDITS, MenuManager.MenuState.DEFAULT);
	}
	
	private void SetSteeringType () {
		// Exactly one button per group gets ID_ARROW_SELECTED. A value matching no case leaves all
		// three sprites as they were.
		switch (DataManager.Instance.settings.steeringType) {
			case SettingData.SteeringType.Buttons :
				steeringArrows.GetComponent<tk2dSprite>().SetSprite(ID_ARROW_SELECTED);
				steeringTilt.GetComponent<tk2dSprite>().SetSprite(ID_ARROW_NORMAL);
				steeringSlider.GetComponent<tk2dSprite>().SetSprite(ID_ARROW_NORMAL);
				break;
			case SettingData.SteeringType.Gyroscope :
				steeringArrows.GetComponent<tk2dSprite>().SetSprite(ID_ARROW_NORMAL);
				steeringTilt.GetComponent<tk2dSprite>().SetSprite(ID_ARROW_SELECTED);
				steeringSlider.GetComponent<tk2dSprite>().SetSprite(ID_ARROW_NORMAL);
				break;
			case SettingData.SteeringType.Slider :
			    steeringArrows.GetComponent<tk2dSprite>().SetSprite(ID_ARROW_NORMAL);
				steeringTilt.GetComponent<tk2dSprite>().SetSprite(ID_ARROW_NORMAL);
				steeringSlider.GetComponent<tk2dSprite>().SetSprite(ID_ARROW_SELECTED);
				break;
		}
	}
	
	private void SetGraphicsQuality () {
    	switch (DataManager.Instance.settings.graphicQuality) {
    	  case SettingData.GraphicQuality.High:
    			graphicsHigh.GetComponent<tk2dSprite>().SetSprite(ID_ARROW_SELECTED);
    			graphicsMedium.GetComponent<tk2dSprite>().SetSprite(ID_ARROW_NORMAL);
    			graphicsLow.GetComponent<tk2dSprite>().SetSprite(ID_ARROW_NORMAL);
    		    break;
    			
    		case SettingData.GraphicQuality.Medium:
                graphicsLow.GetComponent<tk2dSprite>().SetSprite(ID_ARROW_NORMAL);
                graphicsMedium.GetComponent<tk2dSprite>().SetSprite(ID_ARROW_SELECTED);
                graphicsHigh.GetComponent<tk2dSprite>().SetSprite(ID_ARROW_NORMAL);
    		    break;
    			
    		case SettingData.GraphicQuality.Low:
    			graphicsLow.GetComponent<tk2dSprite>().SetSprite(ID_ARROW_SELECTED);
    			graphicsMedium.GetComponent<tk2dSprite>().SetSprite(ID_ARROW_NORMAL);
                graphicsHigh.GetComponent<tk2dSprite>().SetSprite(ID_ARROW_NORMAL);
                // Only the Low case logs the resolutions Unity reports for the screen. Each one is
                // written as width x height, for example 1280x720.
                Resolution[] resolutions = Screen.resolutions;
                Debug.Log("Supported resolutions:");
                foreach (Resolution res in resolutions)
                {
                    Debug.Log(res.width + "x" + res.height);
                }
			    break;
		}
	}

	/// <summary>
	/// Only marks the chosen button. Nothing in this class applies the resolution to the screen.
	/// </summary>
	private void SetResolutionButtons () {
		switch (DataManager.Instance.settings.resolution) {
			case SettingData.Resolution.High :
				resolutionHigh.GetComponent<tk2dSprite>().SetSprite(ID_ARROW_SELECTED);
				resolutionMedium.GetComponent<tk2dSprite>().SetSprite(ID_ARROW_NORMAL);
				resolutionLow.GetComponent<tk2dSprite>().SetSprite(ID_ARROW_NORMAL);
				break;
			case SettingData.Resolution.Medium :
				resolutionLow.GetComponent<tk2dSprite>().SetSprite(ID_ARROW_NORMAL);
				resolutionMedium.GetComponent<tk2dSprite>().SetSprite(ID_ARROW_SELECTED);
				resolutionHigh.GetComponent<tk2dSprite>().SetSprite(ID_ARROW_NORMAL);
				break;
			case SettingData.Resolution.Low :
				resolutionLow.GetComponent<tk2dSprite>().SetSprite(ID_ARROW_SELECTED);
				resolutionMedium.GetComponent<tk2dSprite>().SetSprite(ID_ARROW_NORMAL);
				resolutionHigh.GetComponent<tk2dSprite>().SetSprite(ID_ARROW_NORMAL);
				break;
		}
	}
	
	private void SetDistanceMeasurement () {
		// A single bool backs this group, so km and miles are always mutually exclusive.
		if (DataManager.Instance.settings.useKilometer) {
			speedKm.GetComponent<tk2dSprite>().SetSprite(ID_ARROW_SELECTED);
			speedMile.GetComponent<tk2dSprite>().SetSprite(ID_ARROW_NORMAL);
		} else {
			speedMile.GetComponent<tk2dSprite>().SetSprite(ID_ARROW_SELECTED);
			speedKm.GetComponent<tk2dSprite>().SetSprite(ID_ARROW_NORMAL);
		}
	}
	
	public void SaveSettings () {
		// Enum values are sent by name (for example "Slider"), and the bool as "True" or "False",
		// each with value 0. Resolution is not reported.
		AnalyticsIntegration.PushEvent("Settings", "Steering Type", DataManager.Instance.settings.steeringType.ToString(), 0);
		AnalyticsIntegration.PushEvent("Settings", "Graphics Quality", DataManager.Instance.settings.graphicQuality.ToString(), 0);
		AnalyticsIntegration.PushEvent("Settings", "Distance In KM", DataManager.Instance.settings.useKilometer.ToString(), 0);
		DataManager.Instance.SaveConfigurationSettings();
	}

	public void OpenFacebookPage() {
		// Hands the address to Application.OpenURL, which leaves opening it to the platform.
		Application.OpenURL("https://www.facebook.com/ExampleGamePage/");
	}
}
