/*
 * Resets the new-job cooldown when clicked, and shows a header and message on Android and iPhone.
 * In distribution builds it always resets. Otherwise it resets only when the cooldown is below 30,
 * with a one-in-twenty chance of setting 99 instead. At 30 or more it refuses and counts the
 * refusals in forceMagic.
 */
using UnityEngine;
using System;

public class CheatResetNewJobCD : MonoBehaviour {

	public tk2dUIItem myButton;
	int forceMagic;
	String msg;
	String header;
	
	// Use this for initialization
	void Start ()
	{
		myButton.OnClick += OnClick;
		forceMagic = 0;
		header = msg = String.Empty;
	}
	
	void OnClick ()
	{
		if(DataManager.Instance.playerData != null) 
		{
			if(DebugHelper.IsDistributionBuild)
			{
				DataManager.Instance.playerData.newJobCoolDown = 0;
				
				header = "Congrats!";
				msg = "Cooldown reset";
			}
			else
			{
				// Example: with a cooldown of 45, five refusals bring forceMagic to 5, and the
				// sixth click resets. That path returns early, so no message is shown or logged.
				if(forceMagic >= 5)
				{
					forceMagic = 0;
					DataManager.Instance.playerData.newJobCoolDown = 0;
					
					header = "Cheater!!1";
					msg = "Cooldown reset";
					return;
				}
				else
				{
					if(DataManager.Instance.playerData.newJobCoolDown < 30)
					{
						forceMagic = 0;
						// Random.Range with int arguments excludes 20. Only a roll of 19 passes,
						// which is a 5% chance.
						if(UnityEngine.Random.Range(0, 20) > 18)
						{
							DataManager.Instance.playerData.newJobCoolDown = 99;
				
							header = "Busted!!1";
							msg = "Cooldown set up to 99";
						}
						else
						{
							DataManager.Instance.playerData.newJobCoolDown = 0;
				
							header = "Congrats!";
							msg = "Cooldown reset";
						}
					}
					else
					{
						header = "HaHa!!1";
						msg = "That would be to easy, eh!?";
						forceMagic++;
					}
				}
			}
		}
		
		if(Application.platform == RuntimePlatform.Android ||
			Application.platform == RuntimePlatform.IPhonePlayer)
		{
			AndroidMessage.Create(header, msg);
		}
		
		Debug.Log (header + "/" + msg);	
	}
}
