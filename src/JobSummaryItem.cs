/*
 * Writes a finished job's figures into five labels. These are the payment, the cost as fuel plus
 * driver loan shown negative, the time bonus, and a balance of job result minus loan and
 * secure-driving bonus. The last is XP, the driven distance times the driver's XP factor, rounded.
 */
using UnityEngine;

public class JobSummaryItem : MonoBehaviour {

	public tk2dTextMesh payment;
	public tk2dTextMesh cost;
	public tk2dTextMesh timeBonus;
	public tk2dTextMesh balance;
	public tk2dTextMesh xp;

	public void Init(JobData job, DriverData driver)
	{
		payment.text = SettingData.BuildCurrencyString(job.Payment);

		int jobCost = job.FuelCost + driver.Loan;
		cost.text = "-" + SettingData.BuildCurrencyString(jobCost);

		timeBonus.text = "+" + SettingData.BuildCurrencyString(job.TimeBonus);
        balance.text = SettingData.BuildCurrencyString(job.JobResult - driver.Loan - job.SecureDrivingBonus);

		xp.text = string.Format(Mathf.Round(job.DistanceDriven * driver.ResultXPFactor) + " xp").ToString();
	}
}
