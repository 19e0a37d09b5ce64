/*
 * Cruise-control panel with a show button and a set of speed buttons. Showing the panel hides the
 * show button, reveals the speed buttons and clears their highlights; clicking one stores its
 * configured speed and highlights it. Speed is read through the Speed property, and
 * SetSpeedExternal sets it directly. Button captions are rewritten for miles or kilometers by
 * button name.
 */
using System;
using UnityEngine;

public class Tempomat : MonoBehaviour
{
    [Serializable]
    public class TempomatButton
    {
        public tk2dUIItem button;
        public tk2dSprite buttonSprite;
        public tk2dTextMesh text;
        public int speed;
    }

    public tk2dUIItem showButton;
    public Tempomat.TempomatButton[] tempoButtons;

    int speed = 0;
    tk2dUIItem activeButton;

    string textureNameEnabled = "tempomat_small_bg_active";
    string textureNameDisabled = "tempomat_small_bg";

    public bool isEnabled = true;

    public void SetEnabled(bool value)
    {
        this.isEnabled = value;
        this.showButton.gameObject.SetActive(!isEnabled);
        foreach (Tempomat.TempomatButton button in this.tempoButtons)
        {
            button.button.gameObject.SetActive(this.isEnabled);
            if (value == true)
            {
                // Runs once per button, and each run relabels every button.
                SwitchMilesKm();
            }
        }
        // Any call, enabling or disabling, clears the selected speed to 0.
        speed = 0;
    }

    public int Speed
    {
        get{ return speed; }
    }
    
    public void TempomatUpdate()
    {
        SwitchMilesKm();
    }
	
    public void SwitchMilesKm()
    {
	 foreach (Tempomat.TempomatButton button in this.tempoButtons)
	    {
		button.button.gameObject.SetActive(this.isEnabled);
		if (DataManager.Instance.settings.useKilometer == false)
		{
		    // Captions change only for these four button names; the speed stored on click comes
		    // from each button's speed field, not from the caption.
		    if (button.button.name == "ButtonTempo1") { button.text.text = ("20"); }
		    else if (button.button.name == "ButtonTempo2") { button.text.text = ("30"); }
		    else if (button.button.name == "ButtonTempo3") { button.text.text = ("50"); }
		    else if (button.button.name == "ButtonTempo4") { button.text.text = ("60"); }
		}
		else if (DataManager.Instance.settings.useKilometer == true)
		{
		    if (button.button.name == "ButtonTempo1") { button.text.text = ("30"); }
		    else if (button.button.name == "ButtonTempo2") { button.text.text = ("50"); }
		    else if (button.button.name == "ButtonTempo3") { button.text.text = ("80"); }
		    else if (button.button.name == "ButtonTempo4") { button.text.text = ("100"); }
		}
	    }
    }

    private void Start()
    {
        showButton.OnClick += OnShowButtonClicked;
        foreach (Tempomat.TempomatButton button in this.tempoButtons)
        {
            button.button.OnClickUIItem += OnTempoButtonClicked;
        }
        // The panel starts collapsed with no speed selected.
        this.SetEnabled(false);
    }

    void OnShowButtonClicked()
    {
        this.SetEnabled(true);
        this.DeactivateAll();
    }

    void OnTempoButtonClicked(tk2dUIItem source)
    {
        // Clears all highlights first, so only the clicked button stays lit; a source not in
        // tempoButtons leaves speed unchanged with nothing lit.
        this.DeactivateAll();
        foreach (Tempomat.TempomatButton tab in this.tempoButtons)
        {
            if (tab.button == source)
            {
                this.speed = tab.speed;
                tab.buttonSprite.SetSprite(this.textureNameEnabled);
                return;
            }
        }
    }


    public void SetSpeedExternal(int speed)
    {
        // Sets the flag and speed only; button visibility and highlights stay as they are.
        isEnabled = true;
        this.speed = speed;
    }

    private void DeactivateAll()
    {
        foreach (Tempomat.TempomatButton button in this.tempoButtons)
        {
            button.buttonSprite.SetSprite(this.textureNameDisabled);
        }
    }

}
