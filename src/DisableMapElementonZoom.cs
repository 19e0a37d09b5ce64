using System;
using UnityEngine;

public class DisableMapElementonZoom : MonoBehaviour
{
	private MapMenu mapMenu;

	public float disableAtZoom = 3f;

	private void Start()
	{
		this.mapMenu = UnityEngine.Object.FindObjectOfType<MapMenu>();
	}

	private void Update()
	{
		if (this.mapMenu.currentZoom >= this.disableAtZoom)
		{
			base.gameObject.SetActive(false);
		}
		else
		{
			base.gameObject.SetActive(true);
		}
	}
}
