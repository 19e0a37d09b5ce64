/*
 * Tracks distance driven since the last accident or award and turns it into experience. A
 * coroutine adds speed-based meters once per second, updates the current job's distance and
 * average speed, and shows an urgency reminder. When the distance reaches
 * Props.GD_EXPERIENCE_METER_TO_DRIVE, AddExperience grants an amount scaled by the accident-free
 * streak and resets the distance. A ring of 60 sprite slices shows progress toward that threshold,
 * and Accident resets both the distance and the streak. Both paths play the foreground animation
 * and then run CheckAniFinished, which holds the distance at zero until the animation ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AccidentMeter : MonoBehaviour
{

    /// <summary>
    /// Number of slices in the progress ring; each covers 360 / 60 = 6 degrees.
    /// </summary>
    private const int NUM_SLICES = 60;

    [HideInInspector]
    public float drivenMeters;
    [HideInInspector]
    public static AccidentMeter Instance;

    public Speedmeter speedMeter;
    private bool isUpdating;
    /// <summary>
    /// Passes of CUpdate left before the urgency reminder may show again; zero means it may show on
    /// this pass.
    /// </summary>
    private int urgencyNotifyCountdown;

    private List<GameObject> progressGOs = new List<GameObject>();

    public GameObject progressGO;
    public Transform foreground;
    private Animation anim;

    public tk2dSprite iconSprite;
    public tk2dTextMesh xpLabel;
    public UIHider uiHider;

	public float additionalXPLabelActiveTime = 1.0f;

    /// <summary>
    /// Count of awards since the last Accident; each one raises the next award by
    /// Props.GD_EXPERIENCE_AMOUNT_STEP.
    /// </summary>
    private int roundsWithoutAccident;

    private string experienceLabel;

    void Start()
    {
        Instance = this;

        // Create Progress Fields
        progressGOs.Add(progressGO);
        // The template is slice 0 at no rotation; each clone i is parented beside it and turned i
        // * 6 degrees about z, e.g. clone 15 at 90 degrees.
        for (int i = 1; i < NUM_SLICES; i++)
        {
            GameObject instance = (GameObject)GameObject.Instantiate(progressGO, Vector3.zero, Quaternion.identity);
            instance.transform.parent = progressGO.transform.parent;
            instance.transform.localPosition = Vector3.zero;
            instance.transform.eulerAngles = new Vector3(0, 0, i * 360 / NUM_SLICES);
            progressGOs.Add(instance);
        }
        // After reversing, index 0 is the clone at 354 degrees and index 59 is the original
        // template, so UpdateProgressBar fills slices in that order.
        progressGOs.Reverse();

        // Animations
        anim = foreground.GetComponent<Animation>();
        anim.Stop();

        experienceLabel = SmartLocalization.LanguageManager.Instance.GetTextValue("Driver.ExperienceLabel");
        UpdateExperienceText(Props.GD_EXPERIENCE_AMOUNT);

        UpdateProgressBar();
    }

    void OnEnable()
    {
        StartMeter();
    }

    void OnDisable()
    {
        StopMeter();
    }

    public void StartMeter()
    {
        // Starting by name lets StopMeter stop it by name; the isUpdating check keeps a second
        // loop from starting, though the flag is set only once the coroutine body begins.
        if (gameObject.activeInHierarchy && speedMeter != null)
        {
           if (!isUpdating)
                StartCoroutine("CUpdate");
        }
    }

    public void StopMeter()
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

        // One pass per second while the object is active; each pass adds curSpeed *
        // Props.METERS_PER_SPEED, so distance grows with speed times seconds.
        while (gameObject.activeSelf)
        {
            drivenMeters += speedMeter.curSpeed * Props.METERS_PER_SPEED;
            // Count for Job
            if (DataManager.Instance.playerData.currentJob != null)
            {
                DataManager.Instance.playerData.currentJob.DriveDistance(speedMeter.curSpeed); // actually only driving truck counts
                DataManager.Instance.playerData.currentJob.SetAvgSpeed();

                // Reminds only for a job that is not completed, after the tutorial, with more than
                // 5 driven, when the average speed is below the needed average plus 5; the message
                // quotes needed + 5 rounded up and the current average rounded, both scaled by
                // SettingData.DistanceFactor.
                if (urgencyNotifyCountdown == 0 && DataManager.Instance.playerData.currentJob.jobState != JobData.JobState.COMPLETED && PlayerData.CompletedTutorial == true
                    && DataManager.Instance.playerData.currentJob.DistanceDriven > 5f
                    && DataManager.Instance.playerData.currentJob.CurAvgSpeed - 5 < DataManager.Instance.playerData.currentJob.AvgSpeedNeeded && FineController.Instance != null)
                {

                    string urgencyMsg = SmartLocalization.LanguageManager.Instance.GetTextValue("Driving.UrgencyReminder");
                    urgencyMsg = urgencyMsg.Replace("{0}", Mathf.CeilToInt((DataManager.Instance.playerData.currentJob.AvgSpeedNeeded + 5) * SettingData.DistanceFactor).ToString() + " " + SettingData.SpeedStr);
                    urgencyMsg = urgencyMsg.Replace("{1}", Mathf.RoundToInt(DataManager.Instance.playerData.currentJob.CurAvgSpeed * SettingData.DistanceFactor).ToString() + " " + SettingData.SpeedStr);

                    FineController.Instance.ShowMessage(urgencyMsg);
                    // Set to 45 and then decremented to 44 below on the same pass, so the check
                    // sees zero again 45 passes, about 45 seconds, later.
                    urgencyNotifyCountdown = 45;
                }

                urgencyNotifyCountdown = Mathf.Max(urgencyNotifyCountdown - 1, 0);
		
            }

            // AddExperience sets drivenMeters back to 0, so this fires once per threshold
            // crossing.
            if (drivenMeters >= Props.GD_EXPERIENCE_METER_TO_DRIVE)
            {
                AddExperience();
            }

            UpdateProgressBar();

            yield return new WaitForSeconds(1.0f);
            DataManager.Instance.playerData.DrivenKilometers = speedMeter.curSpeed * Props.METERS_PER_SPEED;			
        }

        isUpdating = false;
    }
    
    public void UpdateProgressBar()
    {
        if (!uiHider.Hidden)
        {
            // Slices shown are in proportion to the threshold: at half of it, floor(60 * 0.5) =
            // 30, so indices 0 to 29 show; at or above the threshold all 60 show.
            int currentSliceIndex = Mathf.FloorToInt((NUM_SLICES * drivenMeters) / Props.GD_EXPERIENCE_METER_TO_DRIVE);
            iconSprite.SetSprite("star");
            for (int i = 0; i < progressGOs.Count; i++)
            {
                progressGOs[i].SetActive(!(i >= currentSliceIndex));
            }
        }
    }

    public void Accident()
    {
        // The visual and streak reset happen only while the object is active; the job's accident
        // count below is raised either way, but only for a STARTED job.
        if (gameObject.activeSelf)
        {
            this.roundsWithoutAccident = 0;
            this.UpdateExperienceText(Props.GD_EXPERIENCE_AMOUNT);
            drivenMeters = 0;
            UpdateProgressBar();
            iconSprite.SetSprite("acc_meter_warning");
            anim.Play();
            base.StartCoroutine(this.CheckAniFinished());
        }

        if (DataManager.Instance.playerData.currentJob != null && DataManager.Instance.playerData.currentJob.jobState == JobData.JobState.STARTED)
        {
            DataManager.Instance.playerData.currentJob.accidents++;
        }

    }

    public void AddExperience()
    {
        // The award grows linearly with the streak and is capped, e.g. base 10, step 5 and three
        // earlier awards give 10 + 3 * 5 = 25 unless the max is lower; the first award after an
        // accident uses a streak of 0.
        int xpToAdd = Props.GD_EXPERIENCE_AMOUNT + roundsWithoutAccident * Props.GD_EXPERIENCE_AMOUNT_STEP;
        if (xpToAdd > Props.GD_EXPERIENCE_AMOUNT_MAX)
        {
            xpToAdd = Props.GD_EXPERIENCE_AMOUNT_MAX;
        }
        PlayerData.AddExperience(xpToAdd);
        DataManager.Instance.playerData.curJobGainedAccMeterXp += xpToAdd;

        this.UpdateExperienceText(xpToAdd);
        Debug.Log(DataManager.Instance.playerData.curJobGainedAccMeterXp);

        DataManager.Instance.achievements.CheckDrivenKilometers(DataManager.Instance.playerData.DrivenKilometers);
	// drivenMeters is still at or past the threshold here, and multiplying by 0.001 passes it as
	// kilometers before it is reset below.
	DataManager.Instance.achievements.CheckTimeWithoutAccident(((drivenMeters*0.001F)));

        drivenMeters = 0;

        iconSprite.SetSprite("star");
        anim.Play();

        if (!uiHider.Hidden)
        {
            xpLabel.gameObject.SetActive(true);
        }

        // Animations
        StartCoroutine(CheckAniFinished());
        // Incremented after the amount is computed, so the next award uses the larger streak.
        roundsWithoutAccident++;
    }

    private void UpdateExperienceText(int gainedXp)
    {
        Debug.Log(this.experienceLabel);
        // The localized label is expected to contain "{0}", which is replaced by the amount.
        this.xpLabel.text = this.experienceLabel.Replace("{0}", gainedXp.ToString());
        Debug.Log(this.xpLabel.text);
    }

    private IEnumerator CheckAniFinished()
    {
        float fallback = 2.0f;
        float time = 0.0f;
        // Holds drivenMeters at zero every frame while the animation plays, so no distance accrues
        // during it; after 2 seconds of accumulated frame time it stops waiting.
        while (anim.isPlaying)
        {
            drivenMeters = 0;

            if (time > fallback)
            {
                break;
            }
            time += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        iconSprite.SetSprite("star");
        drivenMeters = 0;
        anim.Stop();
        UpdateProgressBar();

        // The label stays visible this long after the animation ends, then is hidden; after
        // Accident it was never shown, so this only keeps it hidden.
        yield return new WaitForSeconds(additionalXPLabelActiveTime);
        xpLabel.gameObject.SetActive(false);
    }
}
