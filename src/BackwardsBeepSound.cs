/*
 * Polls the drivetrain every half second while the object is active and plays a reverse beep while
 * it is in gear 0 and rolling backwards. Enabling starts the polling coroutine and disabling stops
 * it, with isUpdating keeping it to one running copy.
 */
using UnityEngine;
using System.Collections;

public class BackwardsBeepSound : MonoBehaviour
{

    public Drivetrain myDriveTrain;
    AudioSource mySource;
    bool isUpdating;

	// Use this for initialization
	void OnEnable () 
    {
        StartBackwardsSoundCheck();
	}
	
	void OnDisable()
    {
        StopBackwardsSoundCheck();
    }

    public void StartBackwardsSoundCheck()
    {
        // A selected truck with ID 0 never gets the beep check.
        if (DataManager.Instance.playerData.selectedTruck.ID != 0)
            if (gameObject.activeInHierarchy && !isUpdating)
                StartCoroutine("CUpdate");
    }

    public void StopBackwardsSoundCheck()
    {
        if (isUpdating)
        {
            StopCoroutine("CUpdate");
            isUpdating = false;
        }
    }

    private IEnumerator CUpdate()
    {
        isUpdating = true;

        while(gameObject.activeSelf)
        {
		    // Example: a velocity of -1.2 beeps, while -0.5 does not.
		    if (myDriveTrain.gear == 0 && myDriveTrain.wheelTireVelo < -0.75f)
		    {
                if (mySource == null)
                    mySource = SoundManager.AddSound(gameObject, SoundManager.Sounds.Car_Backwards_Beep, "channel_sfx", Props.AUDIO_PRIORITIES.SFX_PRIORITY_TRUCK);	
			
			    SoundManager.PlaySound(mySource,0.5f*Time.timeScale);
		    }
		    else if (mySource != null)
		    {
                // Dropping the reference means the next reversing period adds a fresh source
                // through AddSound.
                mySource.loop = false;
                mySource = null;
            }

            yield return new WaitForSeconds(0.5f);
        }

        isUpdating = false;
    }

}
