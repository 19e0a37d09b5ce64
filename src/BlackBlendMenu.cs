/*
 * Fade screen whose shader _Alpha follows val. Open sets val, and Update lowers it by deltaTime /
 * fadeTime. When val reaches zero the menu is removed from the manager and hides itself.
 */
using UnityEngine;

public class BlackBlendMenu : MenuBase
{
	private Material mat;
	/// <summary>
	/// Positive while fading, -1 after a fade ends, 0 before the first one; FadeOngoing returns it.
	/// </summary>
	private float val = 0;
	public float fadeTime = 2.0f;

	private void Update()
	{
		if(val > 0)
		{
			mat.SetFloat("_Alpha", val);
			float deltaVal = CustomTime.Instance.deltaTime;
			val -= deltaVal / fadeTime;
			if(val <= 0)
			{
				menuManager.RemoveMenu(MenuManager.MenuState.BLACKBLEND_SCREEN);
				mat.SetFloat("_Alpha", 1f);
				val = -1.0f;
				gameObject.SetActive(false);
			}
		}
	}

	protected override void Init()
	{
		base.Init();
		mat = GetComponent<MeshRenderer>().material;
	}
	public override void Open()
	{
		base.Open();
		// Restarts only when no fade is running, so reopening mid-fade does not extend it; with
		// fadeTime 2, a fade from 1.83 lasts 3.66 seconds.
		if(val <= 0.1)
			val = 1.83f;
	}
	public float FadeOngoing()
	{
		return val;
	}
}
