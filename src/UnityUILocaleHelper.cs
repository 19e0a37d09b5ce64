/*
 * Fills the required Text with the SmartLocalization entry for localeId on every enable, either
 * replacing the text or using it as a template; an empty key changes nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

[RequireComponent(typeof(Text))]
public class UnityUILocaleHelper : MonoBehaviour 
{
	public string localeId;

	[Tooltip("Replaces the first occurence of {0} in the string of the text mesh with the localization entry for localeId.")]
	public bool replaceMode;

	void OnEnable()
	{
		Text uiLabel = this.gameObject.GetComponent<Text>();

		if (!string.IsNullOrEmpty(localeId))
		{
			string localizedString = LanguageManager.Instance.GetTextValue(localeId);
			if (localizedString != null)
			{
				if (replaceMode)
				{
					// The label's current text is the template, so "Lv {0}" with "Max" becomes "Lv
					// Max", and a later enable finds no placeholder left.
					uiLabel.text = string.Format(uiLabel.text, localizedString);
				}
				else
				{
					uiLabel.text = localizedString;
				}
			}
			else
			{
				Debug.LogError("UnityUILocaleHelper: translation not found for key: " + localeId);
			}
		}
	}
}
