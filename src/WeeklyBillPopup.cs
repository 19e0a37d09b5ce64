/*
 * Popup that displays one PlayerData.WeeklyBill: InitWithBill writes each amount as currency text
 * into its text mesh, and closing the popup calls PlayerData.InitBill.
 */
using UnityEngine;

public class WeeklyBillPopup : PopupMenu
{
    public tk2dTextMesh balanceLastWeek;
    public tk2dTextMesh garageCost;
    public tk2dTextMesh driverLoan;
    public tk2dTextMesh otherExpences;
    public tk2dTextMesh payments;
    public tk2dTextMesh driverEarnings;
    public tk2dTextMesh otherIncome;
    public tk2dTextMesh currentBalance;

    PlayerData.WeeklyBill weeklyBill;
    #region INITIALIZATION

    protected override void Init() {
		base.Init();
	}
    #endregion

    public void InitWithBill(PlayerData.WeeklyBill weeklyBill)
    {
        this.weeklyBill = weeklyBill;

        balanceLastWeek.text = SettingData.BuildCurrencyString(weeklyBill.balanceLastWeek);
        // Expenses are negated before formatting so they appear as negative amounts, while
        // balances and income keep their sign.
        garageCost.text = SettingData.BuildCurrencyString(-weeklyBill.garageCost);
        // A zero driver loan or other expense shows a plain "0" instead of a formatted amount;
        // garageCost has no such branch and is always formatted.
        driverLoan.text = weeklyBill.driverLoan == 0 ?
            "0" :
            SettingData.BuildCurrencyString(-weeklyBill.driverLoan);
        otherExpences.text = weeklyBill.otherExpences == 0 ? 
            "0" : 
            SettingData.BuildCurrencyString(-weeklyBill.otherExpences);
        payments.text = SettingData.BuildCurrencyString(weeklyBill.payments);
        driverEarnings.text = SettingData.BuildCurrencyString(weeklyBill.driverEarnings);
        otherIncome.text = SettingData.BuildCurrencyString(weeklyBill.otherIncome);
        currentBalance.text = SettingData.BuildCurrencyString(weeklyBill.currentBalance);
    }
    #region GUI INTERACTION
    public override void Close()
    {
		base.Close ();
        // InitBill runs only after base.Close has finished.
        PlayerData.InitBill();
    }   
    #endregion    
}
