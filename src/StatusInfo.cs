/*
 * A status bar showing player level, money and drivers on a job out of drivers hired. Each text is
 * written to both the label and its shadow copy, whenever the bar is enabled or updateElement is
 * called.
 */
using UnityEngine;

public class StatusInfo : MenuBase
{
	public PlayerLevel playerLevel;
	public tk2dTextMesh money;
	public tk2dTextMesh money_shadow;
	public tk2dTextMesh drivers;
	public tk2dTextMesh drivers_shadow;
		
	void OnEnable()
	{
		updateElement();
	}
	
	public override void updateElement ()
	{
		playerLevel.updateElement();
		
		money_shadow.text = money.text = DataManager.Instance.playerData.money.ToString();
		
		int hiredDrivers = DriverData.GetHiredDrivers().Count;
		// Hired minus idle gives the drivers currently on a job: 5 hired with 2 idle shows "3/5".
		int idleDrivers = hiredDrivers - DriverData.GetIdleDrivers().Count;
		drivers_shadow.text = drivers.text = idleDrivers + "/" + hiredDrivers;
	}
}
