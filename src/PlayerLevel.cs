/*
 * Shows the player level as a progress bar that animates: each frame the shown statusLevel and
 * statusExperience move toward the real level and experience. Each threshold crossed triggers the
 * level-up animation, a sound, an analytics event and an achievement check.
 */
using UnityEngine;

public class PlayerLevel : ProgressBar {
	//Inspector
	public Transform foreground;
	public tk2dTextMesh levelStr;
		
	//Private Fields
	private bool doAnimate;
	private Animation anim;
	
	//Methods
	private void Start(){
		updateElement();
		anim = foreground.GetComponent<Animation>();
	}
	
	
	private void Update(){
		if (doAnimate){
			PlayerData playerData = DataManager.Instance.playerData;
			
			// Both pairs are turned into total experience so that the gap can be measured across
			// level boundaries.
			var totalXp = playerData.CalculateTotalExperience(playerData.level, playerData.experience);
			var totalStatusXp = playerData.CalculateTotalExperience(playerData.statusLevel, playerData.statusExperience);
			 
			var xpToAdd = totalXp - totalStatusXp;
			
			// Adds a delta-time share of the remaining gap, rounded up so a positive gap with
			// positive deltaTime always adds at least one point; e.g. a gap of 200 at deltaTime
			// 0.016 adds ceil(3.2) = 4.
			playerData.statusExperience += Mathf.CeilToInt(xpToAdd * CustomTime.Instance.deltaTime);

			if (playerData.statusExperience >= Props.GD_LEVELUP_XP[playerData.statusLevel - 1] && playerData.statusLevel < Props.GD_LEVELUP_XP.Length){
				playerData.statusExperience = 0; 
				playerData.statusLevel++;
				anim.Play();
				SoundManager.PlaySound(SoundManager.AddSound(Camera.main.gameObject, SoundManager.Sounds.Level_Up, "channel_sfx", Props.AUDIO_PRIORITIES.DEFAULT), 0.88f, false, 0f);
				AnalyticsIntegration.PushEvent("Game Flow", "Player Level", playerData.statusLevel.ToString(), 0);
            	DataManager.Instance.achievements.CheckTrailers();
			}
			updateElement();
		}
	}
	
	public void updateElement(){
		PlayerData playerData = DataManager.Instance.playerData;
		// Animation keeps running until the shown values equal the real ones.
		if (playerData.experience != playerData.statusExperience || playerData.level != playerData.statusLevel)
			doAnimate = true;
		else
			doAnimate = false;		
		
		var value = 1.0f;
		// At level 10 the bar is drawn full.
		if (playerData.level != 10){
			value = (float)playerData.statusExperience / (float)Props.GD_LEVELUP_XP[playerData.statusLevel - 1];
			value = Mathf.Clamp(value, 0.0f, 1.0f);
		}
		SetValue(value);
		
		levelStr.text = DataManager.Instance.playerData.statusLevel.ToString();
	}
}
