/*
 * Keeps one special-settings flag per button in DataManager's settings.specials, flips a flag on
 * each button click and redraws every button's sprite from the flags. Confirm closes the menu and
 * turns the terrain ball spawner on or off from flag 1.
 */
using UnityEngine;

public class MenuSpecial : MenuBase {
	
	//Inspector
	public tk2dUIItem[] buttons;
	public GUIButton buttonConfirm;
	
	//Methods
	private void Start(){
		foreach(var button in buttons){
			button.OnClickUIItem += ClickedButton;	
		}
		buttonConfirm.OnClick = ClickedConfirm;
		updateElement();
	}
	
	protected override void Init(){
		base.Init();	
		menuState = MenuManager.MenuState.DM_SPECIAL;
	}
	
	private void ClickedButton(tk2dUIItem button){
		// The button's position in the buttons array is its flag index, so the array order must
		// match specials.
		var id = System.Array.IndexOf(buttons, button);
		DataManager.Instance.settings.specials[id] = !DataManager.Instance.settings.specials[id];
		updateElement();
	}
	
	private void ClickedConfirm(){
		menuManager.CloseMenu(menuState, false);
		gameObject.SetActive(false);
		
		var terrainBalls = TerrainManager.Inst.gameObject.GetComponent<TerrainBalls>();
		terrainBalls.enabled = DataManager.Instance.settings.specials[1];
	}
	
	public override void updateElement(){
		base.updateElement();
		
		var i = 0;
		foreach(var button in buttons){
			var enabled = DataManager.Instance.settings.specials[i];
			button.GetComponent<tk2dSprite>().SetSprite(enabled ? "settings_arrow_selected" : "settings_arrow_normal");
			i++;
		}
	}
}
