/*
 * Forwards clicks on the zoom-in and zoom-out buttons to the scene's MapMenu. It subscribes while
 * enabled and unsubscribes when disabled, so a disabled panel does not react to clicks.
 */
using System;
using UnityEngine;

public class MapControllerButtons : MonoBehaviour
{
	private MapMenu viewer;

	public tk2dUIItem buttonZoomIn;

	public tk2dUIItem buttonZoomOut;

	private void Start()
	{
		this.viewer = UnityEngine.Object.FindObjectOfType<MapMenu>();
	}

	private void OnEnable()
	{
		this.buttonZoomIn.OnClickUIItem += new Action<tk2dUIItem>(this.ClickedZoom);
		this.buttonZoomOut.OnClickUIItem += new Action<tk2dUIItem>(this.ClickedZoom);
	}

	private void OnDisable()
	{
		this.buttonZoomIn.OnClickUIItem -= new Action<tk2dUIItem>(this.ClickedZoom);
		this.buttonZoomOut.OnClickUIItem -= new Action<tk2dUIItem>(this.ClickedZoom);
	}

	private void ClickedZoom(tk2dUIItem uiItem)
	{
		// The button is identified by its GameObject name. Any item not named exactly "ZoomIn"
		// zooms out, and zooming in passes the negative step.
		if (uiItem.name == "ZoomIn")
		{
			this.viewer.ZoomCamera(-0.33f);
		}
		else
		{
			this.viewer.ZoomCamera(0.33f);
		}
	}
}
