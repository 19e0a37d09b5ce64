/*
 * Wraps the title screen's name input. It can clear the text, and shows the accept button only
 * while the label holds at least minChars characters.
 */
using UnityEngine;

public class TitleMenuInputField : MonoBehaviour
{
	public tk2dUIItem acceptButton;

	private tk2dUITextInput thisInputField;

	public int minChars = 3;

	private void Start()
	{
		this.thisInputField = base.transform.GetComponentInChildren<tk2dUITextInput>();
	}

	public void ClearMe()
	{
		this.thisInputField.Text = string.Empty;
	}

	public void ChangeStatusAcceptButton()
	{
		if (this.thisInputField.inputLabel.text.Length >= this.minChars)
		{
			this.acceptButton.gameObject.SetActive(true);
		}
		else
		{
			this.acceptButton.gameObject.SetActive(false);
		}
	}
}
