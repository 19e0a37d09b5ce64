/*
 * A debug menu with two buttons that change the player's money: one adds 1000 and the other takes
 * 50. Each then refreshes all menus so they show the new balance.
 */
using UnityEngine;

public class DebugWidget : MonoBehaviour {
	//MENU
	public tk2dUIItem moneyMore;
	public tk2dUIItem moneyLess;

	// Use this for initialization
	void Start () {
		moneyMore.OnClick += MoreMoney;
		moneyLess.OnClick += LessMoney;
	}
	void Update () {
	}

	void MoreMoney(){
		PlayerData.AddMoney (1000, PlayerData.EARN_TYPE.NULL, PlayerData.WeeklyBillTransaction.UNDEFINED);
		MenuBase.UpdateMenus ();
	}

	void LessMoney(){
		PlayerData.TakeMoney (50, PlayerData.SPEND_TYPE.NULL, PlayerData.WeeklyBillTransaction.UNDEFINED);
		MenuBase.UpdateMenus ();
	}

}
