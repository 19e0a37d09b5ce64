/*
 * Ingame menu manager for the driving scene, mapping each menu state to the screen or popup that
 * shows it. EnterMenuState opens and ExitMenuState closes the matching object. The completed-job,
 * four tutorial and generic-popup states all share the same genericPopup. Any state without a case
 * is only logged as an error, so a new in-game state needs a case in both switches.
 */
using UnityEngine;

public class MenuManagerIngame : MenuManager
{
    /// <summary>
    /// The three fields below are set on the object in the scene, and a state whose field is left
    /// null fails when it is entered.
    /// </summary>
    public GameplayScreen gameplayScreen = null;
    public PopupMenu introductionPopup = null;
    public MenuControlMethod controlPopup = null;

    protected override void EnterMenuState(MenuState menuState, bool directCall = true)
    {
        switch (menuState)
        {
            // loadingScreen, genericPopup, iconPopUp, blackBlendScreen and progressPopup are
            // inherited from MenuManager.
            case MenuState.LOADING_SCREEN:
                loadingScreen.Open();
                break;
            case MenuState.DRIVING_MODE:
                gameplayScreen.Open();
                break;
            case MenuState.DM_INTRODUCTION:
                // Only the introduction popup is told which state opened it.
                introductionPopup.Open(menuState);
                break;
            case MenuState.DM_CONTROLMETHOD:
                controlPopup.Open();
                break;
            // These states differ only by state value. The text is whatever was last put into the
            // one genericPopup.
            case MenuState.DM_COMPLETED_JOB:
                genericPopup.Open();
                break;
            case MenuState.DM_TUTORIAL_TRAILER:
                genericPopup.Open();
                break;
            case MenuState.DM_TUTORIAL_NAVI:
                genericPopup.Open();
                break;
            case MenuState.DM_TUTORIAL_COMPANY_AREA:
                genericPopup.Open();
                break;
            case MenuState.DM_TUTORIAL_DETACH:
                genericPopup.Open();
                break;
            case MenuState.POPUP_GENERIC:
                genericPopup.Open();
                break;
            case MenuState.POPUP_ICON:
                iconPopUp.Open();
                break;
            case MenuState.BLACKBLEND_SCREEN:
                blackBlendScreen.Open();
                break;
            case MenuState.POPUP_PROGRESS:
                progressPopup.Open();
                break;
            default:
                Debug.LogError("Undefined enter menuState: " + menuState);
                break;
        }
    }

    protected override void ExitMenuState(MenuState menuState)
    {
        switch (menuState)
        {
            case MenuState.LOADING_SCREEN:
                loadingScreen.Close();
                break;
            case MenuState.DRIVING_MODE:
                gameplayScreen.Close();
                break;
            case MenuState.DM_INTRODUCTION:                
                introductionPopup.Close();
                break;
            case MenuState.DM_CONTROLMETHOD:                
                controlPopup.Close();
                break;
            case MenuState.DM_COMPLETED_JOB:
                genericPopup.Close();
                break;
            case MenuState.DM_TUTORIAL_TRAILER:
                genericPopup.Close();
                break;
            case MenuState.DM_TUTORIAL_NAVI:
                genericPopup.Close();
                break;
            case MenuState.DM_TUTORIAL_COMPANY_AREA:
                genericPopup.Close();
                break;
            case MenuState.DM_TUTORIAL_DETACH:
                genericPopup.Close();
                break;
            case MenuState.POPUP_GENERIC:
                genericPopup.Close();
                break;
            case MenuState.POPUP_ICON:
                iconPopUp.Close();
                break;
            case MenuState.POPUP_PROGRESS:
                progressPopup.Close();
                break;
            case MenuState.BLACKBLEND_SCREEN:
                // The black blend screen only closes when FadeOngoing returns exactly -1.0f. Any
                // other value leaves it open even though its state is exited.
                if (blackBlendScreen.FadeOngoing() == -1.0f)
                    blackBlendScreen.Close();
                break;
            default:
                Debug.LogError("Undefined exit menuState: " + menuState);
                break;
        }
    }
}
