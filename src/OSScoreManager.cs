using UnityEngine;

/*!
	\brief Handles the os dependent score manager and implements empty function for the base game.

    This class must be created separatly on client and base project. Due of missing import of external libraries and the implmentation is
    a little anoing, there is no abstract base class that encapsulates the normal game and a client that uses external libaries.
*/
public class OSScoreManager : MonoBehaviour
{
    /// <summary>
    /// Reference to os specific controller instance that handels os submit and os authentification.
    /// </summary>
    private OSIScoreBase mController;

    public void Awake()
    {
        mController = null;
    }


    /// <summary>
	/// Creates os dependend score manager and calls internal Init function
    /// </summary>
    public void Initialize()
    {
        Debug.Log("[DBGID_46] OSScoreManager::Initialize()");

        //! creates for each os an indiviual controller that work the difference submit formats
        mController = new OSIScoreANDController();
        if (mController != null)
        {
            mController.Init();
        }
    }

	/**Submits the achievement, that the user has reached and save it online.
	 * 	\param _id the os specific achievement id. This id must fit to the online and local achievement id.
	 * 	\param _percent the percent progress the users has done. use 100 for one shot achievements 
	 */
    public void SubmitAchievement(string _id, float _percent)
    {
        Debug.Log("[DBGID_46] OSScoreManager::SubmitAchievement()");

        if ( mController != null )
        {
            mController.SubmitAchievement(_id, _percent);
        }
    }

    /// <summary>
    /// Opens the internal achievement web site within the game.
    /// </summary>
    public void ShowAchievementsGUI()
    {
        Debug.Log("[DBGID_46] OSScoreManager::ShowAchievementsGUI()");
        if (mController != null)
        {
            mController.ShowAchievements();
            DataManager.Instance.achievements.CheckForAchievements();
        }
    }

    /// <summary>
    /// Experimental function to reset all achievements for testing.
    /// </summary>
    public void ResetAchievements()
    {
        Debug.Log("[DBGID_46] OSScoreManager::ResetAchievements()");
        if (mController != null)
        {
            mController.ResetAchievements();
        }
    }

    public static void OnAuthSuccess(string _playerid)
    {
        Debug.Log("[DBGID_46] OSScoreManager::OnAuthSuccess()");
    }

    public static void OnAuthFailed(string _msg)
    {
        Debug.Log("[DBGID_46] OSScoreManager::OnAuthFailed()");
    }

    public static void OnAchievementReported(string id, string msg)
    {
        Debug.Log("[DBGID_46] OSScoreManager::OnAchievementReported()");
        if (DataManager.Instance.achievements != null)
        {
            DataManager.Instance.achievements.OnAchievementReported(OnlineADB.GetFromOnlineID(id).ID);
        }
    }

    /// <summary>
    /// Temporary function to reinit the os controller instantly.
    /// </summary>
    public void HackToConnect()
    {
        if ( mController != null )
        {
            mController.TryToConnect(true);
        }
    }
}
