/*
 * Terms screen (MENU_LICENSE). MenuManagerMain opens it with the title menu, and MenuTitle shows it
 * on a first start when no profile exists. The accept button closes it; back does not skip it.
 */
using UnityEngine;
using SmartLocalization;

public class MenuLicense : MenuBase
{
	public tk2dUIItem acceptButton;
	public tk2dTextMesh titleText;
	public tk2dTextMesh licenseText;

	// MenuTitle shows this screen by activating it without Open, so the button and texts are set
	// up here rather than in Init.
	void Start()
	{
		acceptButton.OnClick += ClickedAccept;

		titleText.text = LanguageManager.Instance.GetTextValue("Menu.License.Title");
		titleText.Commit();
		licenseText.text = LanguageManager.Instance.GetTextValue("Menu.License.Text");
		licenseText.Commit();
	}

	protected override void Init()
	{
		base.Init();
		menuState = MenuManager.MenuState.MENU_LICENSE;
	}

	protected override void ClickBack()
	{
		// The terms have to be accepted.
	}

	private void ClickedAccept()
	{
		// Inside a menu manager the state is closed through it; on the title screen there is none.
		if (menuManager != null && menuManager.state == menuState)
		{
			menuManager.CloseMenu(menuState, false);
		}
		else
		{
			Close();
		}
	}
}
