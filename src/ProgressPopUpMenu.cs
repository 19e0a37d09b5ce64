/*
 * Tutorial-style progress popup with a headline, a message, one of three icon layouts and optional
 * back, forward and close buttons. Callers use one of the three public Init methods. These pack
 * their arguments into arrays for SetProgressPopup, which fills the labels, toggles the buttons,
 * picks the icon group and clears every callback. Callbacks therefore have to be assigned after
 * the Init call. A button click first closes the popup through the menu manager and then runs the
 * matching callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProgressPopUpMenu : PopupMenu
{
    public PopupCallback OnPrev;
    public PopupCallback OnForw;
    public PopupCallback OnAbort;

    public tk2dTextMesh headlineLabel;
    public tk2dTextMesh messageText;
    public tk2dSprite[] centerIcon;
    public tk2dSprite[] leftIcon;
    public tk2dSprite[] rightIcon;
    public tk2dTextMesh[] centerIconText;
    public tk2dTextMesh[] leftIconText;
    public tk2dTextMesh[] rightIconText;
    public GameObject allIcons, allLeftRightIcons, allCenterIcon;
    public tk2dSprite progressIcon;
    public tk2dUIItem buttonCloseTutorial, buttonForward, buttonBackward;


    public enum ConfigProgress { ICON_CENTER, ICON_LEFTRIGHT, ICON_ALL }

    /// <summary>
    /// cachedPoeppel is not read or written anywhere in this class.
    /// </summary>
    List<tk2dSprite> cachedPoeppel = new List<tk2dSprite>();

    public delegate void PopupCallback();

    protected override void Init()
    {
        // menuState is set before base.Init runs, and the click handlers later close this state.
        menuState = MenuManager.MenuState.POPUP_PROGRESS;
        base.Init();

        buttonCloseTutorial.OnClick += ClickedAbortButton;
        buttonBackward.OnClick += ClickedPrevButton;
        buttonForward.OnClick += ClickedForwButton;
    }

#region setup progress popup
    /// <summary>
    /// Packs the arguments for SetProgressPopup. The int array holds {progressOrder, progressMax}
    /// and the bool array holds {back, forward, close}, in that order.
    /// </summary>
    public void InitWithCenterIcon(string headline, string message, string iconSpriteCenter, string iconTextCenter, int progressOrder, int progressMax, bool buttonBackward, bool buttonForward, bool buttonClose)
    {
        SetProgressPopup(headline, message, ConfigProgress.ICON_CENTER, new string[] { iconSpriteCenter }, new string[] { iconTextCenter }, new int[] { progressOrder, progressMax }, new bool[] { buttonBackward, buttonForward, buttonClose });
    }
    public void InitWithLeftRightIcons(string headline, string message, string iconSpriteLeft, string iconTextLeft, string iconSpriteRight, string iconTextRight, int progressOrder, int progressMax, bool buttonBackward, bool buttonForward, bool buttonClose)
    {
        SetProgressPopup(headline, message, ConfigProgress.ICON_LEFTRIGHT, new string[] { iconSpriteLeft, iconSpriteRight }, new string[] { iconTextLeft, iconTextRight }, new int[] { progressOrder, progressMax }, new bool[] { buttonBackward, buttonForward, buttonClose });
    }

    public void InitWithAllIcons(string headline, string message, string iconSpriteLeft, string iconTextLeft, string iconSpriteCenter, string iconTextCenter, string iconSpriteRight, string iconTextRight, int progressOrder, int progressMax, bool buttonBackward, bool buttonForward, bool buttonClose)
    {
        SetProgressPopup(headline, message, ConfigProgress.ICON_ALL, new string[] { iconSpriteLeft, iconSpriteCenter, iconSpriteRight }, new string[] { iconTextLeft, iconTextCenter, iconTextRight }, new int[] { progressOrder, progressMax }, new bool[] { buttonBackward, buttonForward, buttonClose });
    }

    /// <summary>
    /// Each config's layout must match the array lengths: ICON_CENTER reads index 0, ICON_LEFTRIGHT
    /// reads 0 and 1 as left and right, and ICON_ALL reads 0, 1 and 2 as left, center and right.
    /// The progressOrder array is not read here.
    /// </summary>
    private void SetProgressPopup(string headline, string message, ConfigProgress configType, string[] iconSprites, string[] iconTexts, int[] progressOrder, bool[] buttonValues)
    {
        headlineLabel.text = headline;
        messageText.text = message;

        //Button
        buttonBackward.gameObject.SetActive(buttonValues[0]);
        buttonForward.gameObject.SetActive(buttonValues[1]);
        buttonCloseTutorial.gameObject.SetActive(buttonValues[2]);

        // Any callbacks left from an earlier step are cleared, so a reused popup never fires a
        // stale handler. OnClose comes from PopupMenu.
        OnClose = null;
        OnAbort = null;
        OnForw = null;
        OnPrev = null;

        switch (configType)
        {
            // Index 0 of centerIcon and of leftIcon/rightIcon sits in the single-group layouts,
            // and index 1 sits in the allIcons layout. Each array therefore needs two entries for
            // ICON_ALL.
            case ConfigProgress.ICON_CENTER:
                allIcons.SetActive(false);
                allLeftRightIcons.SetActive(false);
                allCenterIcon.SetActive(true);
                centerIcon[0].SetSprite(iconSprites[0]);
                centerIconText[0].text = iconTexts[0];
                break;
            case ConfigProgress.ICON_LEFTRIGHT:
                allIcons.SetActive(false);
                allCenterIcon.SetActive(false);
                allLeftRightIcons.SetActive(true);
                leftIcon[0].SetSprite(iconSprites[0]);
                leftIconText[0].text = iconTexts[0];
                rightIcon[0].SetSprite(iconSprites[1]);
                rightIconText[0].text = iconTexts[1];
                break;
            case ConfigProgress.ICON_ALL:
                allCenterIcon.SetActive(false);
                allLeftRightIcons.SetActive(false);
                allIcons.SetActive(true);
                leftIcon[1].SetSprite(iconSprites[0]);
                leftIconText[1].text = iconTexts[0];
                centerIcon[1].SetSprite(iconSprites[1]);
                centerIconText[1].text = iconTexts[1];
                rightIcon[1].SetSprite(iconSprites[2]);
                rightIconText[1].text = iconTexts[2];
                break;
        }
    }
#endregion

    private void ClickedAbortButton()
    {
        // Closing first means a callback that opens the next progress step is not closed right
        // afterwards.
        menuManager.CloseMenu(menuState);
        if (OnAbort != null) OnAbort.Invoke();
    }

    private void ClickedPrevButton()
    {
        menuManager.CloseMenu(menuState);
        if (OnPrev != null) OnPrev.Invoke();
    }

    private void ClickedForwButton()
    {
        menuManager.CloseMenu(menuState);
        if (OnForw != null) OnForw.Invoke();
    }
}
