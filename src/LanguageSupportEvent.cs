/*
 * Fires one of two inspector events at Start: "not supported" only when SmartLocalization finds no
 * supported system language and the locale lacks "zh".
 */
using UnityEngine;
using UnityEngine.Events;

using SmartLocalization;

public class LanguageSupportEvent : MonoBehaviour 
{
	[SerializeField] UnityEvent onSystemLanguageSupported;
	[SerializeField] UnityEvent onSystemLanguageNotSupported;

	void Start () 
	{
		if(LanguageManager.Instance.GetSupportedSystemLanguage() == null && !LocalizationInitializer.GetLanguageLocale().Contains("zh"))
		{
			onSystemLanguageNotSupported.Invoke();
		}
		else
		{
			onSystemLanguageSupported.Invoke();
		}
	}
}
