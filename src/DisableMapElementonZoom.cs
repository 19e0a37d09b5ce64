/*
 * Hides this object while the map zoom is at or above disableAtZoom by setting its local scale to
 * zero. It restores the remembered scale once the zoom drops below that value.
 */
using System;
using UnityEngine;

public class DisableMapElementonZoom : MonoBehaviour
{
	private MapMenu mapMenu;

	private Vector3 shownScale;

	public float disableAtZoom = 3f;

	private void Start()
	{
		this.mapMenu = UnityEngine.Object.FindObjectOfType<MapMenu>();
	}

	private void Update()
	{
		if (this.mapMenu.currentZoom >= this.disableAtZoom)
		{
			if (base.transform.localScale != Vector3.zero)
			{
				// The scale is saved only when hiding starts, so later frames at high zoom cannot
				// overwrite it with zero.
				this.shownScale = base.transform.localScale;
				base.transform.localScale = Vector3.zero;
			}
		}
		else if (base.transform.localScale == Vector3.zero)
		{
			base.transform.localScale = this.shownScale;
		}
	}
}
