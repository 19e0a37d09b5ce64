/*
 * Two tk2d buttons add or take amount money with NULL earn and spend types. Each click then calls
 * MenuBase.UpdateMenus so the open menus show the new balance.
 */
using UnityEngine;

public class CheatMoney : MonoBehaviour {

	public tk2dUIItem myButtonPlus;
	public tk2dUIItem myButtonMinus;
	public int amount;

	// Use this for initialization
	void Start () {
		myButtonPlus.OnClick += OnPlus;
		myButtonMinus.OnClick += OnMinus;
	
	}
	
	void OnPlus () {
		PlayerData.AddMoney(amount, PlayerData.EARN_TYPE.NULL);
		MenuBase.UpdateMenus();
		Debug.Log ("You added " + amount.ToString () + " tc");
	}
	void OnMinus () {

		PlayerData.TakeMoney(amount, PlayerData.SPEND_TYPE.NULL);
		MenuBase.UpdateMenus();

		Debug.Log ("You took " + amount.ToString () + " tc");
	}
}
