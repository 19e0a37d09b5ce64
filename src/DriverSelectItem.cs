/*
 * One row of a driver list. Init copies a DriverData's portrait, name, level, level text and hire
 * price onto the row and records its place in the list. Start hooks the row's button, so a click
 * passes the row itself to whatever OnSelect callback the owning menu assigned.
 */
using UnityEngine;

public class DriverSelectItem : MonoBehaviour {
	
	public delegate void SelectCallback(DriverSelectItem info);
	public SelectCallback OnSelect;
	
	public MeshRenderer portrait;
	public tk2dTextMesh name;
	
	public tk2dTextMesh levelDescr;
	
	public tk2dTextMesh level;
	public tk2dTextMesh hireCost;
	
	public tk2dUIItem selectButton;
	public tk2dSlicedSprite background;
	
	public DriverData myInfo;
	public int index;
	
	public void Init(DriverData info, int index){
		myInfo = info;
		string currentDriver = info.name;
		
		// The material path is built from the lowercase name field, not the display Name used
		// below. Resources.Load returns null when no asset sits at that path.
		Material driverMaterial = Resources.Load<Material>("Materials/Drivers/Materials/mat_driver_" + currentDriver);
		portrait.material = driverMaterial;
		
		name.text = myInfo.Name;
		level.text = myInfo.experienceLevel.ToString();
		
		levelDescr.text = myInfo.LevelDescr;
		// The localized price template holds a {0} placeholder, which is filled with the formatted
		// hire cost.
		hireCost.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Driver.HirePrice")
			.Replace("{0}", (SettingData.BuildCurrencyString(myInfo.HireCost)));
		
		// The owning menu uses this index to decide how far to scroll so that the row comes into
		// view.
		this.index = index;
	}
	
	void Start () {
		selectButton.OnClick += DoSelect;
	}
	
	void DoSelect(){
		if(OnSelect != null){
			OnSelect(this);	
		}
	}
}
