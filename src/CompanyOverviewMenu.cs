/*
 * Shows a read-only company summary built from DataManager. Each Open calls updateElement, which
 * writes the player's name and company, balance, level, ownership counts and lifetime totals into
 * text meshes. The close button asks the menu manager to close this menu's state.
 */
using UnityEngine;

public class CompanyOverviewMenu : MenuBase
{
    public tk2dUIItem closeButton;

    public tk2dTextMesh playerCompanyName;
    public tk2dTextMesh balance;
    public tk2dTextMesh level;
    public tk2dTextMesh garages;
    public tk2dTextMesh drivers;
    public tk2dTextMesh trucks;
    public tk2dTextMesh trailers;
    public tk2dTextMesh jobs;
    public tk2dTextMesh moneyEarned;
    public tk2dTextMesh moneySpent;
    public tk2dTextMesh distanceDriven;

    void Start()
    {
        this.closeButton.OnClick += ClickedClose;
    }

    protected override void Init()
    {
        base.Init();

        this.menuState = MenuManager.MenuState.MENU_COMPANY;
    }

    private void ClickedClose()
    {
        this.menuManager.CloseMenu(menuState);
    }

    public override void Open()
    {
        base.Open();

        this.updateElement();
    }

    public override void updateElement()
    {
        base.updateElement();
        playerCompanyName.text  = DataManager.Instance.playerData.name + "\n" + DataManager.Instance.playerData.company;
        balance.text            = SettingData.BuildCurrencyString(DataManager.Instance.playerData.money);
        level.text              = DataManager.Instance.playerData.level.ToString();
        garages.text            = DataManager.Instance.garages.Count + "/" + Props.GD_MAX_GARAGES;
        // Counts only hired drivers, against a cap of three per garage slot minus one; for
        // example, a cap of 5 garages shows "/14".
        drivers.text            = DataManager.Instance.drivers.FindAll(x => x.hired == true).Count + "/" + (Props.GD_MAX_GARAGES * 3 - 1);
        // Trucks and trailers count as owned when they are bought or unlocked, and the figure
        // after the slash is the size of the whole list.
        trucks.text             = DataManager.Instance.trucks.FindAll(x => x.bought == true || x.unlocked == true).Count + "/" + DataManager.Instance.trucks.Count;
        trailers.text           = DataManager.Instance.trailers.FindAll(x => x.bought == true || x.unlocked == true).Count + "/" + DataManager.Instance.trailers.Count;
        // These three labels show the current values of achievement counters at fixed indices; the
        // job count is rounded to a whole number.
        jobs.text               = Mathf.RoundToInt(DataManager.Instance.achievements.achievementLocalData[25].currentValue).ToString();
        moneyEarned.text        = SettingData.BuildCurrencyString(DataManager.Instance.achievements.achievementLocalData[9].currentValue);
        moneySpent.text         = SettingData.BuildCurrencyString(DataManager.Instance.achievements.achievementLocalData[12].currentValue);

        var total = DataManager.Instance.playerData.DrivenKilometers;
        // The distance is converted to miles when kilometres are off, then floored, so 12.9 km
        // shows as 12 km.
        total = Mathf.FloorToInt(SettingData.UseKm ? total : total * Props.MILES_PER_KM);
        distanceDriven.text = System.Math.Round(total, 2) + " " + SettingData.DistanceStr;
    }
}
