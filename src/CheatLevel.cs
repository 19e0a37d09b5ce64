/*
 * A tk2d button grants amount experience per click until the player's level reaches 10. The minus
 * button is bound to a handler with no body.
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
	}
}
