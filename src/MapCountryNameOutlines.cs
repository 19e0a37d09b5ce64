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
			GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(transform.gameObject);
			if (gameObject.GetComponent<tk2dTextMesh>() != null)
			{
				for (int i = 0; i < 4; i++)
				{
					GameObject gameObject2 = (GameObject)UnityEngine.Object.Instantiate(gameObject);
					gameObject2.transform.parent = transform;
					gameObject2.transform.localScale = Vector3.one;
					gameObject2.transform.localPosition = this.PositionOutlineTextMesh(i);
					tk2dTextMesh component = gameObject2.GetComponent<tk2dTextMesh>();
					component.color = this.outlineColor;
					component.scale += new Vector3(this.tk2dScaleDelta, this.tk2dScaleDelta, 0f);
				}
			}
			UnityEngine.Object.Destroy(gameObject);
		}
	}

	private Vector3 PositionOutlineTextMesh(int outlineNumber)
	{
		Vector3 zero = Vector3.zero;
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
