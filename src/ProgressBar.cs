/*
 * A horizontal bar whose fill sprite is scaled to value times the background's width, so 0.5 gives
 * a fill half as wide.
 */
using UnityEngine;

public class ProgressBar : MonoBehaviour
{
	public tk2dSprite background;
	public tk2dSprite fill;

	[HideInInspector]
	public float value;

	void Start()
	{
		updateElement();
	}
	
	public void SetValue(float value)
	{
		this.value = value;
		updateElement();
	}
	
	public void SetValue(float value, Color[] colors)
	{
		this.value = value;
		// The colour index is round((count-1)*value), so value is expected in 0–1.
		fill.color = colors[Mathf.RoundToInt((colors.Length -1) * value)];
		updateElement();
	}

	void updateElement()
	{
		fill.scale = new Vector3(background.scale.x * value, fill.scale.y, fill.scale.z);
	}
}
