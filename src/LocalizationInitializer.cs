/*
 * Gives the device's locale code in the form the locale helpers compare with, language and
 * region joined by '_' (for example "en_US", "ja_JP", "zh_Hant_TW"); "en" when the device names
 * no locale.
 */
using System.Globalization;

public static class LocalizationInitializer
{
	public static string GetLanguageLocale()
	{
		string locale = CultureInfo.CurrentCulture.Name;
		if (string.IsNullOrEmpty(locale))
			return "en";

		return locale.Replace('-', '_');
	}
}
