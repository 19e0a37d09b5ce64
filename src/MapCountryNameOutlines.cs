/*
 * Gives each child text label a simple outline by adding four tinted, slightly enlarged copies of
 * it as that child's own children. The copies are offset by childShift up, down, right and left
 * and pushed back along z. This runs once, at Start.
 */
using System;
using UnityEngine;

public class MapCountryNameOutlines : MonoBehaviour
{
	public Color outlineColor;

	public float childShift = 0.003f;

	public float tk2dScaleDelta = 0.01f;

	private void Start()
	{
		this.CreateChildsAsOutline();
	}

	private void CreateChildsAsOutline()
	{
		foreach (Transform transform in base.transform)
		{
			// Clones are made from a temporary copy taken before any outline was added, so later
			// clones do not also copy earlier outlines. The copy is destroyed afterwards,
			// including for children without a tk2dTextMesh.
			GameObject nameCopy = (GameObject)UnityEngine.Object.Instantiate(transform.gameObject);
			if (nameCopy.GetComponent<tk2dTextMesh>() != null)
			{
				for (int i = 0; i < 4; i++)
				{
					GameObject outline = (GameObject)UnityEngine.Object.Instantiate(nameCopy);
					outline.transform.parent = transform;
					outline.transform.localScale = Vector3.one;
					outline.transform.localPosition = this.PositionOutlineTextMesh(i);
					tk2dTextMesh outlineText = outline.GetComponent<tk2dTextMesh>();
					outlineText.color = this.outlineColor;
					outlineText.scale += new Vector3(this.tk2dScaleDelta, this.tk2dScaleDelta, 0f);
				}
			}
			UnityEngine.Object.Destroy(nameCopy);
		}
	}

	private Vector3 PositionOutlineTextMesh(int outlineNumber)
	{
		Vector3 zero = Vector3.zero;
		// Every offset shares z = childShift, and indices 0 to 3 add +y, -y, +x and -x. For
		// example, childShift 0.003 with index 2 gives (0.003, 0, 0.003).
		zero.z = this.childShift;
		switch (outlineNumber)
		{
		case 0:
			zero.y = this.childShift;
			break;
		case 1:
			zero.y = -this.childShift;
			break;
		case 2:
			zero.x = this.childShift;
			break;
		case 3:
			zero.x = -this.childShift;
			break;
		}
		return zero;
	}
}
