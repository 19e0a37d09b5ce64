/*
 * Wraps a 2D Toolkit UI item and sprite as a button. Clicks from the item reach OnClick only while
 * the component is enabled in Unity. The enabled property sets whether the item reacts and how it
 * looks, either by colour or by sprite name.
 */
using UnityEngine;



public class GUIButton : MonoBehaviour {

	public delegate void GUIButtonEvent();
	public GUIButtonEvent OnClick;

	public tk2dUIItem uiitem;
	public tk2dBaseSprite sprite;

	public bool useColor;
	public Color disabledColor;	

	public string disabledSpriteName = string.Empty;
	public string normalSpriteName = string.Empty;

	private Color enabledColor;
	private bool isEnabled = true;

	void Awake()
	{
		// Unset references fall back to components on the same GameObject; a missing one is only
		// logged.
		if (uiitem == null)
		{
			uiitem = GetComponent<tk2dUIItem>();
			if(uiitem == null)
			{
				Debug.LogError("No uiitem for GUIButton " + gameObject.name + " set!");
			}
		}
		if (sprite == null)
		{
			sprite = GetComponent<tk2dBaseSprite>();
			if(sprite == null)
			{
				Debug.LogError("No sprite for GUIButton " + gameObject.name + " set!");
			}
		}

		// The sprite's colour at Awake becomes the colour restored whenever the button is enabled.
		if(useColor && sprite != null)
			enabledColor = sprite.color;

		updateElement ();
	}

	void OnEnable()
	{
		uiitem.OnClick += Clicked;
	}
	
	void OnDisable()
	{
		uiitem.OnClick -= Clicked;
	}
	
	private void Clicked()
	{
		if(OnClick != null)
			OnClick();
	}

	/// <summary>
	/// This property hides MonoBehaviour.enabled, so setting it through a GUIButton reference
	/// leaves the script running and changes only the item and sprite.
	/// </summary>
	public bool enabled
	{
		get
		{
			return isEnabled;
		}
		set
		{
			isEnabled = value;
			updateElement();
		}
	}

	void updateElement()
	{
		if(uiitem != null)
			uiitem.enabled = isEnabled;
		if(isEnabled)
		{
			if(sprite != null)
			{

				if(useColor)
				{
					sprite.color = enabledColor;
				}
				else
				{
					// An empty sprite name falls back to a built-in default name.
					if(normalSpriteName != string.Empty)
						sprite.SetSprite(normalSpriteName);
					else
						sprite.SetSprite("button_square_normal");
				}
			}
		}
		else
		{
			if(sprite != null)
			{
				if(useColor)
				{
					sprite.color = disabledColor;
				}
				else
				{
					if(disabledSpriteName != string.Empty)
						sprite.SetSprite(disabledSpriteName);
					else
						sprite.SetSprite("button_disabled_new");
				}
			}
		}
	} 

}
