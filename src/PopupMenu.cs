/*
 * Base popup that hooks its close button in Init and closes only when its own state is on top of
 * the menu stack, so clicks on a covered popup do nothing.
 */
using UnityEngine;

public class PopupMenu : MenuBase
{
    public tk2dUIItem closeButton;
    public BoxCollider popupCollider;

    protected override void Init()
    {
        base.Init();
        closeButton.OnClick += ClickedClose;
    }

    public virtual void ClickedClose()
    {
        if (menuManager.state.Equals(menuState))
        {
            menuManager.CloseMenu(menuState);
        }
    }
}
