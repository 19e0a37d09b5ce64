/*
 * Gives the device's locale code in the form the locale helpers compare with, language and
 * region joined by '_' (for example "en_US", "ja_JP", "zh_Hant_TW"); "en" when the device names
 * no locale. GetLanguageCode names the device's language where the game supports it, for the fonts.
 */
using System.Globalization;
using SmartLocalization;

public static class LocalizationInitializer
{
	public static string GetLanguageLocale()
	{
		string locale = CultureInfo.CurrentCulture.Name;
		if (string.IsNullOrEmpty(locale))
			return "en";

		return locale.Replace('-', '_');
	}

	/// <summary>
	/// The device's language where it is supported, as LanguageSupportEvent decides (Chinese by area,
	/// "zh-CHS" or "zh-CHT"), else English.
	/// </summary>
	public static string GetLanguageCode()
	{
		string locale = GetLanguageLocale();
		if (locale.Contains("zh"))
			return ChineseLocaleHelper.GetAreaIndependentLocale(locale);

		return LanguageManager.Instance.GetSupportedSystemLanguage() ?? "en";
	}
}
