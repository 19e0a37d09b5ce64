// Stand-in for Smart Localization's LanguageManager: the texts of the current language come from the game's
// Resources (Localization/<code>, one flat JSON object key -> text). A missing key gives null.
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using UnityEngine;

namespace SmartLocalization {
	public class LanguageManager {
		static LanguageManager instance;

		public static LanguageManager Instance {
			get {
				if (instance == null) {
					instance = new LanguageManager();
				}
				return instance;
			}
		}

		string languageCode = "en";
		Dictionary<string, string> texts;

		public string GetTextValue(string key) {
			if (texts == null) {
				TextAsset asset = Load(languageCode);
				texts = asset == null ? new Dictionary<string, string>() : JsonSerializer.Deserialize<Dictionary<string, string>>(asset.text);
			}
			string text;
			return key != null && texts.TryGetValue(key, out text) ? text : null;
		}

		// The code of the system's language when texts exist for it, else null.
		public string GetSupportedSystemLanguage() {
			string code = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
			return Load(code) != null ? code : null;
		}

		static TextAsset Load(string code) {
			return Resources.Load("Localization/" + code, typeof(TextAsset)) as TextAsset;
		}
	}
}
