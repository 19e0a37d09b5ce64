/*
 * Maps a locale name to one of two Chinese codes: an exact match in the traditional list gives the
 * traditional code, and anything else, null included, gives the simplified code.
 */
using System.Collections.Generic;

public static class ChineseLocaleHelper
{
	private const string SIMPLE_LOCALE = "zh-CHS";
	private const string TRADITIONAL_LOCALE = "zh-CHT";
	
	private static List<string> traditionalList = new List<string> { "zh_TW", "zh_HK", "zh_MO", TRADITIONAL_LOCALE, "zh_Hant", "zh_Hant_HK", "zh_Hant_MO", "zh_Hant_TW" };

	public static string GetAreaIndependentLocale(string locale)
	{
		string retLocale = SIMPLE_LOCALE;
		if (traditionalList.Contains(locale))
		{
			retLocale = TRADITIONAL_LOCALE;
		}
		
		return retLocale;
	}
}
