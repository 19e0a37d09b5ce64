/*
 * Shows vehicle speed on a text mesh, refreshed every half second by a coroutine that reads the
 * registered drivetrain's velocity. Enabling starts the coroutine and disabling stops it.
 * RegisterDriveTrain must run before StartSpeedmeter, or nothing starts. Each tick also passes the
 * integer speed to the achievements max-speed check.
 */
using UnityEngine;
using System.Collections;
using System.Text;

public class Speedmeter:MonoBehaviour
{
	public tk2dTextMesh tk2dtextMesh;
	
	private Drivetrain drivetrain;
	private bool isUpdating;
	
	public float curSpeed;
	private int curSpeedInt;
	private int prevSpeedInt;
	private bool useKmh = true;
	/// <summary>
	/// One builder is cleared and refilled on each redraw instead of building a new string.
	/// </summary>
	private StringBuilder stringBuilder = new StringBuilder(12);

	public void RegisterDriveTrain(Drivetrain drivetrain)
	{
		this.drivetrain = drivetrain;
	}
	void OnEnable()
	{
		StartSpeedmeter();
	}
	void OnDisable()
	{
		StopSpeedmeter();
	}

	public void StartSpeedmeter()
	{
		useKmh = DataManager.Instance.settings.useKilometer;
		// isUpdating keeps a second coroutine from starting when OnEnable and an explicit call
		// both try.
		if (gameObject.activeInHierarchy && drivetrain != null && !isUpdating){
            StartCoroutine("UpdateSpeedText");
        }
	}
	public void StopSpeedmeter()
	{
		if(isUpdating){
            StopCoroutine("UpdateSpeedText");
            isUpdating = false;
        }
	}

	IEnumerator UpdateSpeedText()
    {
		isUpdating = true;
		float speed = 0;
		curSpeedInt = 0;
		prevSpeedInt = 1;
        // The loop ends once the object is deactivated, and then isUpdating is cleared.
        while (gameObject.activeSelf)
        {
            curSpeed = Mathf.Abs(drivetrain.velo);
            curSpeedInt = Mathf.FloorToInt(curSpeed);
            // The text is rebuilt only when the integer value changes.
            if (curSpeedInt != prevSpeedInt)
            {
				stringBuilder.Remove(0, stringBuilder.Length);
				if(useKmh)
				{
					// velo is treated as metres per second, so 10 becomes 36 km/h.
					speed = curSpeed * 3.6f;
					curSpeedInt = Mathf.RoundToInt(speed);
					stringBuilder.AppendFormat("{0:d} km/h", curSpeedInt);
				}else {
					speed = curSpeed * 3.6f * Props.MILES_PER_KM;
					curSpeedInt = Mathf.RoundToInt(speed);
					stringBuilder.AppendFormat("{0:d} mph", curSpeedInt);
				}
                tk2dtextMesh.text = stringBuilder.ToString();
            }
            prevSpeedInt = curSpeedInt;
			// The max-speed check runs on every tick, whether or not the text was redrawn.
			DataManager.Instance.achievements.CheckMaxSpeed(curSpeedInt);
            yield return new WaitForSeconds(0.5f);
        }
        isUpdating = false;
    }
}
