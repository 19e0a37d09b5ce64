/*
 * A tk2d button grants amount experience per click until the player's level reaches 10. The minus
 * button takes amount experience per click, dropping a level where the experience runs out, never
 * below level 1.
 */
using UnityEngine;

public class CheatLevel : MonoBehaviour {

	private int curLevel;
	public tk2dUIItem myButtonPlus;
	public tk2dUIItem myButtonMinus;
	public int amount;

	// Use this for initialization
	void Start () {
		myButtonPlus.OnClick += OnLevelPlus;
		myButtonMinus.OnClick += OnLevelMinus;
	
	}
	
	void OnLevelPlus () {
		// The cap is checked before the grant, so a player at level 9 can still receive any
		// amount.
		if (DataManager.Instance.playerData.level < 10) {
			PlayerData.AddExperience (amount);
			Debug.Log ("You added " + amount.ToString () + " EXP");		
		} else {
Debug.Log ("Error : you reached Max Level");
		}
		
	
	}
	void OnLevelMinus () {
		PlayerData playerData = DataManager.Instance.playerData;
		playerData.experience -= amount;
		// A dropped level gives back its threshold, as AddExperience takes it for the level-up.
		while (playerData.experience < 0 && playerData.level > 1) {
			playerData.level--;
			playerData.experience += Props.GD_LEVELUP_XP[playerData.level-1];
		}
		playerData.experience = Mathf.Max(playerData.experience, 0);
		Debug.Log ("You took " + amount.ToString () + " EXP");
	}
}
