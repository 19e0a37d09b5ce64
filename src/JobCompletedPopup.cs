using UnityEngine;
using SmartLocalization;

public class JobCompletedPopup : PopupMenu
{
	public tk2dTextMesh titleText;
	public tk2dTextMesh route;
	public tk2dTextMesh payment;
	public tk2dTextMesh cost;
	public tk2dTextMesh bonus;
	public tk2dTextMesh result;
	public tk2dTextMesh xp;

	private JobData job;

	protected override void Init()
	{
		base.Init();
		menuState = MenuManager.MenuState.POPUP_JOB_SUMMARY;
		closeButton.OnClick += ClickedClose;
	}

	private void ClickedClose()
	{
		menuManager.CloseMenu(menuState, false);
	}

	/// <summary>
	/// Shows the result of the player's completed job: payment, fuel and damage cost, time and
	/// safe driving bonus, the money booked and the experience gained.
	/// </summary>
	public void InitWithJob(JobData job)
	{
		this.job = job;

		titleText.text = LanguageManager.Instance.GetTextValue("Driving.Job.Completed.Title");
		route.text = job.startCity.Name + " - " + job.destinationCity.Name;
		payment.text = SettingData.BuildCurrencyString(job.Payment);
		cost.text = "-" + SettingData.BuildCurrencyString(job.FuelCost + job.DamagesCost);
		bonus.text = "+" + SettingData.BuildCurrencyString(job.TimeBonus + job.SecureDrivingBonus);
		result.text = SettingData.BuildCurrencyString(job.JobResult);
		xp.text = job.JobExperience + " xp";
	}

	public override void Open()
	{
		base.Open();
	}

	public override void Close()
	{
		// The summary ends the job: once it is closed the player is free for the next one, and
		// MENU_GAME does not show it again.
		if (job != null && DataManager.Instance.playerData.currentJob == job)
		{
			job.RemoveJob();
		}
		job = null;
		base.Close();
	}
}
