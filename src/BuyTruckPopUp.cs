/// <summary>
/// Popup that sends the player to the truck shop. Init registers it under POPUP_BUYTRUCK and hooks
/// the build button. A click closes the popup, resets the stack to the main menu and pushes the
/// truck shop on top. updateElement puts the formatted current money in place of "{0}" in the
/// localized text, then commits the mesh.
/// </summary>
public class BuyTruckPopup : PopupMenu
{
    public tk2dUIItem buildButton;
    public tk2dTextMesh headline;
    public tk2dTextMesh text;
    public tk2dTextMesh button;

    protected override void Init()
    {
        base.Init();
        menuState = MenuManager.MenuState.POPUP_BUYTRUCK;
        buildButton.OnClick += ClickIt;
    }

    public void ClickIt()
    {
        menuManager.CloseMenu(menuState);

        menuManager.OpenMenu(MenuManager.MenuState.MENU_MAIN_MENU);
        menuManager.OpenSubMenu(MenuManager.MenuState.MENU_TRUCKSHOP);
    }

    override public void updateElement()
    {
        string str = SmartLocalization.LanguageManager.Instance.GetTextValue("BuyTruck.Text");
        string money = SettingData.BuildCurrencyString(DataManager.Instance.playerData.money);
        str = str.Replace("{0}", money);

        base.updateElement();
        text.text = str;
        text.Commit();
    }
}
