/*
 * Shows the tutorial greeting with a fixed driver picture and the player's name and starting money
 * filled into the localized text, and releases the picture when it closes.
 */
using UnityEngine;
using SmartLocalization;

public class IntroductionPopupMenu : PopupMenu 
{
	public MeshRenderer picture;
	public tk2dTextMesh titleMesh;
	public tk2dTextMesh textMesh;

	protected override void Init ()
	{
		base.Init ();
		
		menuState = MenuManager.MenuState.DM_INTRODUCTION;
	}
	
	public override void Open ()
	{
		base.Open ();
		picture.material.mainTexture = Resources.Load<Texture>("Trucks/pictures/man_f8");
		titleMesh.text = LanguageManager.Instance.GetTextValue("Driving.Tutorial.Introduction.Title");
		textMesh.text =  LanguageManager.Instance.GetTextValue("Driving.Tutorial.Introduction.Text").Replace("{0}",DataManager.Instance.playerData.name).Replace("{1}",SettingData.BuildCurrencyString(Props.GD_PLAYER_STARTMONEY));
	}
	
	public override void Close ()
	{
		// Dropping the texture reference first lets UnloadUnusedAssets free the loaded picture.
		picture.material.mainTexture = null;
		Resources.UnloadUnusedAssets();
		base.Close ();
	}
	
}
