/*
 * Runs the title screen's profile slots. Each slot button either resumes a saved profile or starts
 * a new one, and its delete button asks for confirmation in a shared popup before resetting that
 * savegame. Starting a new game swaps the slot buttons for a name input. Accepting a name checks
 * device performance, may show a graphics notice, then hands the slot and name to ProfileLoader
 * and destroys this menu. pID holds the slot being started. The license menu opens when no slot
 * has a saved name.
 */
using SmartLocalization;
using System;
using UnityEngine;

public class MenuTitle : MenuBase
{
	/// <summary>
	/// Pairs the start and delete buttons of one slot. The start button's ProfileNumber identifies
	/// the slot.
	/// </summary>
	[Serializable]
	public class ProfileButton
	{
		public ProfileID Button;
		public ProfileID DeleteButton;
	}

	public tk2dTextMesh textInfo;

	public LoadingScreenMenu loaderGO;

	public PopupGenericMenu genericPopup;

	public GameObject InputProfileName;

	public CloseApplicationOnClick closeButton;

	public MenuLicense menuLicense;

	/// <summary>
	/// Slot waiting for delete confirmation. DeleteProfile acts only on values above 0 and resets
	/// this to 0.
	/// </summary>
	private int selectedDeleteProfileID;

	private ProfileID pID;

	private string playerName;

	public MenuTitle.ProfileButton[] profileButtons;

	private void Start()
	{
		if (this.InputProfileName.activeSelf)
		{
			this.InputProfileName.SetActive(false);
		}
		this.updateElement();
		// This runs after updateElement, which shows delete buttons for used slots, so
		// presentation builds end with every delete button hidden.
		if (DebugHelper.IsPresentationBuild)
		{
			this.closeButton.gameObject.SetActive(false);
			MenuTitle.ProfileButton[] array = this.profileButtons;
			for (int i = 0; i < array.Length; i++)
			{
				MenuTitle.ProfileButton profileButton = array[i];
				profileButton.DeleteButton.gameObject.SetActive(false);
			}
		}
		if (DebugHelper.IsCheatsEnabled)
		{
			this.textInfo.text = "Build 6728";
		}
		else
		{
			this.textInfo.gameObject.SetActive(false);
		}
		bool anyProfile = false;
		for (int j = 0; j < this.profileButtons.Length; j++)
		{
			string profileName = DataManager.Instance.CheckForProfileName(this.profileButtons[j].Button.ProfileNumber);
			// A slot whose stored name is empty counts as unused, so anyProfile stays false only
			// when every slot is empty.
			anyProfile |= (profileName != string.Empty);
		}
		if (!anyProfile)
		{
			this.menuLicense.gameObject.SetActive(true);
		}
	}

	private void Update()
	{
		// The back key is ignored while the license menu shows. Otherwise it closes the popup
		// first, then aborts name input, and only then goes to the quit flow, which may ask first.
		if (MenuBase.IsAndroidBackButtonPressed() && !this.menuLicense.gameObject.activeInHierarchy)
		{
			if (this.genericPopup.gameObject.activeInHierarchy)
			{
				this.genericPopup.Close();
			}
			else if (this.InputProfileName.activeInHierarchy)
			{
				this.OnClickAbortInput();
			}
			else
			{
				this.closeButton.ClickedClose();
			}
		}
	}

	private void OnClickStartGame(tk2dUIItem _item)
	{
		// While pID is set, further start clicks are ignored until OnClickAbortInput clears it.
		// The resume path destroys this menu, so it never needs clearing there.
		if (this.pID == null)
		{
			this.pID = _item.GetComponentInChildren<ProfileID>();
			if (this.pID.isNewGame)
			{
				this.ChangeProfileButtonStatus(false);
			}
			else
			{
				this.loaderGO.gameObject.SetActive(true);
				// The name passed is empty because LoadProfile uses it only for new games.
				ProfileLoader.LoadProfile(_item.GetComponentInChildren<ProfileID>(), string.Empty);
				UnityEngine.Object.Destroy(base.gameObject);
			}
		}
	}

	private void OnClickDeleteGame(tk2dUIItem _item)
	{
		// GetProfileFromItem reads ProfileID from the item itself and returns -1 when there is
		// none. An empty stored name means no popup opens.
		this.selectedDeleteProfileID = this.GetProfileFromItem(_item);
		string text = DataManager.Instance.CheckForProfileName(this.selectedDeleteProfileID);
		if (text != string.Empty)
		{
			// The slot's name fills the "{0}" placeholder. OnLeft and OnRight are assigned with =,
			// replacing earlier handlers.
			this.genericPopup.InitWithLeftRightButtons(LanguageManager.Instance.GetTextValue("Menu.TitleMenu.DeleteProfile.Title"), LanguageManager.Instance.GetTextValue("Menu.TitleMenu.DeleteProfile.Text").Replace("{0}", text), LanguageManager.Instance.GetTextValue("Button.Yes"), LanguageManager.Instance.GetTextValue("Button.No"), false);
			this.genericPopup.OnLeft = new PopupGenericMenu.PopupCallback(this.DeleteProfile);
			this.genericPopup.OnRight = new PopupGenericMenu.PopupCallback(this.genericPopup.Close);
			this.genericPopup.Open();
		}
	}

	private void DeleteProfile()
	{
		// The popup is closed first. The slot labels are refreshed only after an actual reset.
		this.genericPopup.Close();
		if (this.selectedDeleteProfileID > 0)
		{
			DataManager.Instance.ResetSavegame(this.selectedDeleteProfileID);
			this.updateElement();
		}
		this.selectedDeleteProfileID = 0;
	}

	private int GetProfileFromItem(tk2dUIItem _item)
	{
		ProfileID component = _item.GetComponent<ProfileID>();
		if (component != null)
		{
			return component.ProfileNumber;
		}
		return -1;
	}

	public void OnClickAbortInput()
	{
		this.playerName = string.Empty;
		// Typed text is cleared both through TitleMenuInputField and on the label itself.
		// updateElement then hides delete buttons for empty slots that
		// ChangeProfileButtonStatus(true) just showed. pID is cleared last so a slot can be chosen
		// again.
		tk2dUITextInput componentInChildren = this.InputProfileName.GetComponentInChildren<tk2dUITextInput>();
		this.InputProfileName.GetComponent<TitleMenuInputField>().ClearMe();
		componentInChildren.inputLabel.text = string.Empty;
		componentInChildren.inputLabel.Commit();
		this.ChangeProfileButtonStatus(true);
		this.updateElement();
		this.pID = null;
	}

	public void OnClickAccept()
	{
		this.playerName = this.InputProfileName.GetComponentInChildren<tk2dUITextInput>().inputLabel.text;
		// An empty name opens a reminder and leaves the input open.
		if (this.playerName.Length < 1)
		{
			this.ForgetNameNotificationTitle();
			return;
		}
		// Insufficient and low both show a downgrade notice with different text. High with
		// non-High quality shows an upgrade notice. Medium, and high already on High, start at
		// once. Each notice's OK button calls StartNewGame, so every branch ends in a new game.
		switch (DeviceSpecs.GetSystemSpec())
		{
		case DeviceSpecs.DevicePerformance.insufficient:
			this.GraphicsDowngradeNotification(true);
			break;
		case DeviceSpecs.DevicePerformance.low:
			this.GraphicsDowngradeNotification(false);
			break;
		case DeviceSpecs.DevicePerformance.high:
			if (DataManager.Instance.settings.graphicQuality != SettingData.GraphicQuality.High)
			{
				this.GraphicsUpgradeNotification();
			}
			else
			{
				this.StartNewGame();
			}
			break;
		default:
			this.StartNewGame();
			break;
		}
	}

	private void StartNewGame()
	{
		this.loaderGO.gameObject.SetActive(true);
		ProfileLoader.LoadProfile(this.pID, this.playerName);
		this.playerName = string.Empty;
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private void ForgetNameNotificationTitle()
	{
		this.genericPopup.InitWithCenterButton(LanguageManager.Instance.GetTextValue("Notification.ForgotToInsertName.Headline"), LanguageManager.Instance.GetTextValue("Notification.ForgotToInsertName.Message"), LanguageManager.Instance.GetTextValue("Button.Ok"), false);
		this.genericPopup.Open();
		this.genericPopup.OnCenter += new PopupGenericMenu.PopupCallback(this.OnCloseForgetName);
	}

	private void GraphicsDowngradeNotification(bool block = false)
	{
		if (block)
		{
			this.genericPopup.InitWithCenterButton(LanguageManager.Instance.GetTextValue("Notification.GraphicsDowngrade.Headline"), LanguageManager.Instance.GetTextValue("Notification.GraphicsDowngrade.YouShallNotPass"), LanguageManager.Instance.GetTextValue("Button.Ok"), false);
		}
		else
		{
			this.genericPopup.InitWithCenterButton(LanguageManager.Instance.GetTextValue("Notification.GraphicsDowngrade.Headline"), LanguageManager.Instance.GetTextValue("Notification.GraphicsDowngrade.Text"), LanguageManager.Instance.GetTextValue("Button.Ok"), false);
		}
		this.genericPopup.OnCenter += new PopupGenericMenu.PopupCallback(this.StartNewGame);
		this.genericPopup.Open();
	}

	private void GraphicsUpgradeNotification()
	{
		this.genericPopup.InitWithCenterButton(LanguageManager.Instance.GetTextValue("Notification.GraphicsUpgrade.Headline"), LanguageManager.Instance.GetTextValue("Notification.GraphicsUpgrade.Text"), LanguageManager.Instance.GetTextValue("Button.Ok"), false);
		this.genericPopup.OnCenter += new PopupGenericMenu.PopupCallback(this.StartNewGame);
		this.genericPopup.Open();
	}

	private void OnCloseForgetName()
	{
		this.genericPopup.Close();
	}

	public void OnInputChange(tk2dUITextInput _input)
	{
		this.playerName = _input.inputLabel.text;
		this.InputProfileName.GetComponent<TitleMenuInputField>().ChangeStatusAcceptButton();
	}

	public void ChangeProfileButtonStatus(bool active)
	{
		// The input and the slot buttons are shown exclusively. true shows all slot and delete
		// buttons and hides the input.
		this.InputProfileName.SetActive(!active);
		MenuTitle.ProfileButton[] array = this.profileButtons;
		for (int i = 0; i < array.Length; i++)
		{
			MenuTitle.ProfileButton profileButton = array[i];
			profileButton.Button.gameObject.SetActive(active);
			profileButton.DeleteButton.gameObject.SetActive(active);
		}
	}

	public void OpenGooglePlayServices()
	{
		OSServicesManager.Inst.ScoreManager.ShowAchievementsGUI();
		UnityEngine.Debug.Log("OpenGooglePlayServices() called");
	}

	public override void updateElement()
	{
		base.updateElement();
		for (int i = 0; i < this.profileButtons.Length; i++)
		{
			// Saved names turn a slot into a resume button with a delete button. Empty names give
			// a new-game button without one, and SetAsResumeButton also sets the isNewGame flag
			// read on click.
			string text = DataManager.Instance.CheckForProfileName(this.profileButtons[i].Button.ProfileNumber);
			if (text != string.Empty)
			{
				this.profileButtons[i].Button.SetAsResumeButton(true, text);
				this.profileButtons[i].DeleteButton.gameObject.SetActive(true);
			}
			else
			{
				this.profileButtons[i].Button.SetAsResumeButton(false, null);
				this.profileButtons[i].DeleteButton.gameObject.SetActive(false);
			}
		}
	}
}
