/*
 * Decides whether a rate-us popup may be shown, using the player's saved rating fields in
 * DataManager. The tutorial must be complete, rating must be active, the saved rated version must
 * differ from the current one, askAgain seconds must have passed since rateUsLast, and at least
 * one truck must be bought. The constructor already runs one check, so a rating of the current
 * version turns rating off at once.
 */
using UnityEngine;
using System;

public class RateUsLogic
{

    bool ratingActive;
    int askAgain;
    // The game replaces DataManager when it goes back to the title, so the current one is read each time.
    DataManager dManager { get { return DataManager.Instance; } }

    public RateUsLogic()
    {
        ratingActive = true;
        // Both values are seconds, because they are added to rateUsLast and compared with Unix
        // time: 120 in test builds and 260000 (about three days) in distribution builds.
        askAgain = DebugHelper.IsDistributionBuild ? 260000 : 120;
        CheckForPopUp();
    }

    public bool CheckForPopUp()
    {
        if (DataManager.Instance.playerData.tutorialState != PlayerData.TutorialState.COMPLETE)
            return false;

        //Check if RatingActive is not set -> Player has already rated this version
        if (!ratingActive)
        {
            Debug.Log("RateUsLogic::CheckForPopUp() FALSE");
            // If the player rated an older version, the rating data is zeroed and the check
            // repeats with rating active. The repeat passes the version test because rateUsVersion
            // is now 0 (assuming GameVersion is non-zero), and rateUsLast of 0 makes the reminder
            // time already passed.
            if (dManager.playerData.rateUsVersion != dManager.GameVersion)
            {
                Debug.Log("RateUsLogic::CheckForPopUp() New Version detected rating will be re-enabled");
                dManager.playerData.rateUsLast = 0;
                dManager.playerData.rateUsVersion = 0;
                ratingActive = true;
                return CheckForPopUp();
            }
        }
        else
        {
            Debug.Log("RateUsLogic::CheckForPopUp() TRUE");
            // Matching versions mean this version was already rated. Rating is switched off for
            // this object until a version change turns it back on.
            if (dManager.playerData.rateUsVersion == dManager.GameVersion)
            {
                Debug.Log("RateUsLogic::CheckForPopUp() Game Version equals rating will be deactivated");
                ratingActive = false;
                return false;
            }
            else
            {
                if(CheckReminderTime())
                    return true;
            }
        }
        return false;
    }

    bool CheckConditions()
    {
        int conditionsCheck = 0;

        // With conditionsMax at 1, the only requirement is at least one bought truck. Raising it
        // needs a matching conditionsCheck++ for each new condition.
        int conditionsMax = 1;
        Debug.Log("RateUsLogic::CheckConditions() Truck count: " + dManager.trucks.FindAll(x => x.bought).Count);
        if (dManager.trucks.FindAll(x => x.bought).Count >= 1)
        {
            Debug.Log("RateUsLogic::CheckConditions() First Condition TRUE");
            conditionsCheck++;
        }
        if (conditionsCheck == conditionsMax)
            return true;
        return false;

    }

    bool CheckReminderTime()
    {
        // Current time is taken as whole seconds since 1970 UTC. For example, with rateUsLast 1000
        // in a test build, the check passes once the time exceeds 1120.
        var currentTime = (Int32)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds;
        Debug.Log("RateUsLogic::CheckReminderTime() CheckReminderTime() " + currentTime + "/" + (dManager.playerData.rateUsLast + askAgain));
        if (currentTime > (int)(dManager.playerData.rateUsLast + askAgain))
        {
            Debug.Log("RateUsLogic::CheckReminderTime() Reminder Time TRUE");
            return CheckConditions();
        }
        Debug.Log("RateUsLogic::CheckReminderTime() Reminder Time FALSE");
        return false;
    }
}
