/*
 * Copies the shared FontSwitcher's font onto this object's Unity UI Text or tk2d text mesh in
 * Awake, so the switcher must already exist; missing pieces are skipped silently.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tk2dFontSwitchSubscriber : MonoBehaviour 
{
	public bool useUnityUI;

	private void Awake()
	{
		if (useUnityUI)
		{
			Text text = GetComponent<Text>();
			if (text != null && FontSwitcher.Instance != null)
			{
				Font font = FontSwitcher.Instance.UnityUIFont;
				if (font != null)
				{
					text.font = font;
				}
			}
		}
		else
		{
			tk2dTextMesh textMesh = GetComponent<tk2dTextMesh>();
			if (textMesh != null && FontSwitcher.Instance != null)
			{
				tk2dFontData fontData = FontSwitcher.Instance.FontData;
				if (fontData != null)
				{
					textMesh.font = fontData;
					// Only the tk2d path is rescaled.
					textMesh.scale *= FontSwitcher.Instance.textScale;
				}
			}
		}
	}
}
