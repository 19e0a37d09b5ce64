using UnityEngine;

public class PopUpControlls : MonoBehaviour {
	//change the defaults
	public const float DEFAULT_HEADLINE_SCALE = 0.5f;
	public const float DEFAULT_INNERTEXT_SCALE = 0.2f;
	public const float DEFAULT_BUTTONTEXT_SCALE = 0.3f;

	//if assigned, it is possible to set the headline and content with controlls
	public tk2dTextMesh[] Texts;

	//if assigned, it is possible to set the buttons
	//this is mainly intended for npc's though ChangeButtonAction-Events
	public tk2dButton[] Buttons;

	//if this button is assigned, it will automaticly be enabled when the popup is enabled
	public tk2dButton CloseButton;

	//this is a little tricky, tl;dr: it alters the localscale of a mesh - nothing much more
	public bool ChangeText(int textIndex, string content, float textXScale = DEFAULT_INNERTEXT_SCALE,
		float textYScale = DEFAULT_INNERTEXT_SCALE) {
		if (Texts.Length <= textIndex || Texts[textIndex] == null) {
			Debug.LogWarning("GameObject " + this.gameObject.name + " -> Script PopUpControlls -> ChangeText() -> either Texts[" + textIndex + "] == null or Texts.Length <= " + textIndex + ".", this.gameObject);
			return false;
		}

		Vector3 scale = new Vector3(textXScale, textYScale, 1);
		setText(Texts[textIndex], content, scale);
		return true;
	}

	//enables a button of your choice and returns it
	//if there is a text in the button, you can set it directly with an optional scale factor
	//if enable == false, button is deactivated
	public tk2dButton ChangeButton(int buttonIndex, bool enable, string text = "",
		float textXScale = DEFAULT_BUTTONTEXT_SCALE, float textYScale = DEFAULT_BUTTONTEXT_SCALE) {
		if (Buttons.Length <= buttonIndex || Buttons[buttonIndex] == null) {
			Debug.LogWarning("GameObject " + this.gameObject.name + " -> Script PopUpControlls -> ChangeButton() -> either Texts[" + buttonIndex + "] == null or Texts.Length <= " + buttonIndex + ".", this.gameObject);
			return null;
		}

		if (!enable) {
			Buttons[buttonIndex].gameObject.SetActive(false);
			return Buttons[buttonIndex];
		}
		else {
			Buttons[buttonIndex].gameObject.SetActive(true);
			tk2dTextMesh mesh = Buttons[buttonIndex].transform.GetChild(0).GetComponent<tk2dTextMesh>(); //assuming that only one Text in the button exists, which is a child of the button
			Vector3 scale = new Vector3(textXScale, textYScale, 1);
			setText(mesh, text, scale);
			return Buttons[buttonIndex];
		}
	}



	private void setText(tk2dTextMesh mesh, string text, Vector3 scale) {
		if (mesh.maxChars < text.Length) {
			mesh.maxChars = text.Length;
		}

		if (mesh.scale != scale)
			mesh.scale = scale;
		mesh.text = text;
	}
}
