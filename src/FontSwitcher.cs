/*
 * Picks per-language fonts from Resources and hands them to text components. The first instance to
 * wake becomes the shared Instance, survives scene loads, and loads both a tk2d font data prefab
 * and a Unity UI Font for the language code from LocalizationInitializer; later duplicates remove
 * themselves. Subscribers read FontData, UnityUIFont and textScale. Meshes registered through
 * AddTextMesh are re-fonted by ApplyFontToAllTextMeshes and forgotten on each level load.
 */
using System.Collections.Generic;
using UnityEngine;

public class FontSwitcher : MonoBehaviour
{
	private const string JAPANESE_LANGUAGECODE = "ja";
	private const string CHINESE_SIMPLIFIED_LANGUAGECODE = "zh-CHS";
	private const string CHINESE_TRADITIONAL_LANGUAGECODE = "zh-CHT";
	private const string RUSSIAN_LANGUAGECODE = "ru";
	
	private const string JAPANESE_TTF_FONT = "Fonts/japanese/NotoSansCJKjp-Regular";
	private const string CHINESE_SIMPLIFIED_TTF_FONT = "Fonts/chinese_simplified/NotoSansCJKsc-Regular";
	private const string CHINESE_TRADITIONAL_TTF_FONT = "Fonts/chinese_traditional/NotoSansCJKtc-Regular";
	private const string DEFAULT_TTF_FONT = "Fonts/default/RobotoCondensed-Regular";
	
	private const string JAPANESE_FONT_PATH = "Fonts/japanese/japanese_fontData";
	private const string CHINESE_SIMPLE_FONT_PATH = "Fonts/chinese_simplified/chinese_simplified_fontData";
	private const string CHINESE_TRADITIONAL_FONT_PATH = "Fonts/chinese_traditional/chinese_traditional_fontData";
	private const string CYRILLIC_FONT_PATH = "Fonts/cyrillic/cyrillic_fontData";
	private const string DEFAULT_FONT_PATH = "Fonts/default/default_fontData";

	private static bool applicationIsQuitting = false;

	private static FontSwitcher _instance = null;
	public static FontSwitcher Instance
	{
		get
		{
			if (applicationIsQuitting)
				return null;

			return _instance;
		}
		private set
		{
			_instance = value;
		}
	}

	private List<tk2dTextMesh> textMeshes = new List<tk2dTextMesh>();

	public float textScale = 1f;

	public tk2dFontData FontData
	{
		get;
		set;
	}

	public Font UnityUIFont
	{
		get;
		set;
	}

	private void Awake()
	{
		FontData = null;

		// Only the first instance loads fonts; DestroyImmediate removes just this duplicate
		// component, not its game object.
		if (_instance == null)
		{
			Instance = this;

			DontDestroyOnLoad(this);
			Init(LocalizationInitializer.GetLanguageCode());
		}
		else if (_instance != this)
		{
			DestroyImmediate(this);
		}
	}

	public void Init(string languageCode)
	{
		// Unlike ApplyLanguageFont, this loads the fonts without pushing the font data to
		// registered meshes.
		LoadFontData(languageCode);
		LoadUnityUIFont(languageCode);
	}

	private void ApplyLanguageFont(string languageCode)
	{
		LoadFontData(languageCode);

		//apply font for every textMesh
		ApplyFontToAllTextMeshes();
	}

	private void LoadFontData(string languageCode)
	{
		string fontPath;

		if (languageCode == JAPANESE_LANGUAGECODE)
		{
			fontPath = JAPANESE_FONT_PATH;
		}
		else if (languageCode == CHINESE_SIMPLIFIED_LANGUAGECODE)
		{
			fontPath = CHINESE_SIMPLE_FONT_PATH;
		}
		else if (languageCode == CHINESE_TRADITIONAL_LANGUAGECODE)
		{
			fontPath = CHINESE_TRADITIONAL_FONT_PATH;
		}
		else if (languageCode == RUSSIAN_LANGUAGECODE)
		{
			fontPath = CYRILLIC_FONT_PATH;
		}
		else
		{
			fontPath = DEFAULT_FONT_PATH;
		}

		// Both Chinese codes get a 1.3 scale, which subscribers multiply into a mesh's scale, so a
		// mesh scale of 2 becomes 2.6.
		if (languageCode == CHINESE_SIMPLIFIED_LANGUAGECODE || languageCode == CHINESE_TRADITIONAL_LANGUAGECODE)
		{
			textScale = 1.3f;
		}
		else
		{
			textScale = 1f;
		}

		// If the prefab fails to load, FontData keeps its earlier value, so the second error fires
		// only if nothing has loaded yet or the prefab lacks the component.
		GameObject fontObject = Resources.Load(fontPath) as GameObject;
		if (fontObject != null)
		{
			FontData = fontObject.GetComponent<tk2dFontData>();
		}
		else
		{
			Debug.LogError("FontSwitcher: Font data not found: " + fontPath);
		}

		if (FontData == null)
		{
			Debug.LogError("FontSwitcher: Font data not found on loaded resource: " + fontPath);
		}
	}

	private void LoadUnityUIFont(string languageCode)
	{
		// Russian has no case here, so it gets the default TTF even though the tk2d path uses
		// Cyrillic data.
		string fontPath;

		if (languageCode == JAPANESE_LANGUAGECODE)
		{
			fontPath = JAPANESE_TTF_FONT;
		}
		else if (languageCode == CHINESE_SIMPLIFIED_LANGUAGECODE)
		{
			fontPath = CHINESE_SIMPLIFIED_TTF_FONT;
		}
		else if (languageCode == CHINESE_TRADITIONAL_LANGUAGECODE)
		{
			fontPath = CHINESE_TRADITIONAL_TTF_FONT;
		}
		else
		{
			fontPath = DEFAULT_TTF_FONT;
		}

		UnityUIFont = Resources.Load<Font>(fontPath);

		if (UnityUIFont == null)
		{
			Debug.LogError("ttf not found at: " + fontPath);
		}
	}

	public void ApplyFontToAllTextMeshes()
	{
		// With no font data loaded this does nothing, and meshes keep their current font.
		if (textMeshes.Count > 0 && FontData != null)
		{
			for (int i = 0; i < textMeshes.Count; i++)
			{
				textMeshes[i].font = FontData;
			}
		}
	}

	/// <summary>
	/// Nothing stops the same mesh from being added twice.
	/// </summary>
	public void AddTextMesh(tk2dTextMesh textMesh)
	{
		textMeshes.Add(textMesh);
	}

	void OnLevelWasLoaded()
	{
		// Drops every registered mesh when a level loads, so only meshes registered afterwards get
		// re-fonted.
		textMeshes.Clear();
	}
}
