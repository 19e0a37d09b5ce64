/*
 * A menu with one center button whose label can be set, and whose clicks are passed on to OnCenter
 * when a handler is assigned.
 */
using System;
using UnityEngine;

public class MapInteractionButton : MenuBase
{
	public delegate void ButtonCallback();

	public MapInteractionButton.ButtonCallback OnCenter;

	public tk2dUIItem centerButton;

	public tk2dTextMesh centerButtonLabel;

	protected override void Init()
	{
		base.Init();
		this.centerButton.OnClick += new Action(this.ClickedCenter);
	}

	public void InitWithCenterButton(string buttonText)
	{
		this.centerButtonLabel.text = buttonText;
		// Commit makes the tk2d text mesh rebuild with the new text.
		this.centerButtonLabel.Commit();
	}

	private void ClickedCenter()
	{
		if (this.OnCenter != null)
		{
			this.OnCenter();
		}
	}
}
