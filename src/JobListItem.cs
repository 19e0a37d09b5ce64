/*
 * Fills one row of a job list from a JobData: cargo picture and name, route with distance,
 * payment, pay per distance, level and an urgency bar. Init stores the job and its index, then
 * writes every label and hooks up the row's button. A click asks the scene's JobsMenu to select
 * this row, and Select and Deselect swap the button's background sprite.
 */
using UnityEngine;

public class JobListItem : MonoBehaviour
{
	public tk2dSprite cargoPicture;
	public tk2dTextMesh cargoTextLabel;
	public tk2dTextMesh routeLabel;
	public tk2dTextMesh paymentLabel;
	public tk2dTextMesh paymentPerDistance;
	public tk2dTextMesh levelLabel;
	public ProgressBar urgentoMeter;

	public tk2dUIItem button;

	[HideInInspector]
	public JobData job;
	[HideInInspector]
	public int index;


	public void Init(int index, JobData job)
	{
		this.job = job;
		this.index = index;
		updateElement();
	}

	void updateElement()
	{		
		// Cargo
		cargoPicture.SetSprite(job.cargo.previewSprite);
		cargoTextLabel.text = job.cargo.Name;
		cargoTextLabel.Commit();
		
		// Route
		float distance;
		// job.distance is treated as kilometres and converted with MILES_PER_KM only when the
		// setting asks for miles. It is then rounded for display.
		distance = SettingData.UseKm ? job.distance : job.distance * Props.MILES_PER_KM;
		string distanceStr = "(" + Mathf.RoundToInt(distance) + " " + SettingData.DistanceStr + ")";
        routeLabel.text = job.startCity.Name + " - " + job.destinationCity.Name + " " + distanceStr;
		routeLabel.Commit();
		// Payment
		paymentLabel.text = SettingData.BuildCurrencyString(Mathf.FloorToInt(job.Payment));
		paymentLabel.Commit();

		// Payment per distance		
		float perDistanceVal;
		perDistanceVal = SettingData.UseKm ? job.SalaryPerKm : job.SalaryPerMile;
		paymentPerDistance.text = string.Format(SettingData.CurPerDist, perDistanceVal.ToString("F2"));
		paymentPerDistance.Commit();

		// Level
		levelLabel.text = job.experienceLevel.ToString();
		levelLabel.Commit();

		// Urgento Meter
		urgentoMeter.SetValue(Mathf.Clamp(job.urgency, 0.1f, 1.0f), new Color[] {Color.green, Color.yellow, Color.red});

		// The handler is attached here, so the button reacts only after Init has run.
		button.OnClick += ClickedItem;
	}

	void ClickedItem()
	{
		// A disabled row ignores clicks.
		if(enabled)
			GameObject.FindObjectOfType<JobsMenu>().SelectJob(this);
	}
	
	public void Select()
	{
		button.gameObject.GetComponent<tk2dSlicedSprite>().SetSprite("job_background_selected");
	}

	public void Deselect()
	{
		button.gameObject.GetComponent<tk2dSlicedSprite>().SetSprite("truckshopbox");
	}
}
