/*
 * Keeps a background sprite sized to its text. Setting Text or Offset writes the text and scales
 * the sprite to the text's estimated bounds plus the offset.
 */
using UnityEngine;

/// <summary>
/// Add this to an object with a background tk2dSprite and a tk2dTextMesh
/// </summary>
[ExecuteInEditMode]
public class TextBackgroundResizer : MonoBehaviour 
{
	public tk2dTextMesh TextMesh;
	public tk2dSprite BackgroundSprite;

	public string Text
	{
		get
		{
			return this.TextMesh.text;
		}
		set
		{
			this.UpdateText(value, this.Offset);
		}
	}

	[SerializeField]
	private Vector2 mOffset;
	public Vector2 Offset
	{
		get
		{
			return this.mOffset;
		}
		set
		{
			this.UpdateText(this.Text, value);
		}
	}

	/// <summary>
	/// Also runs in the editor. It fills missing references from children and deactivates the
	/// object if either reference is still missing.
	/// </summary>
	void OnEnable()
	{
		if (this.TextMesh == null)
		{
			this.TextMesh = this.GetComponentInChildren<tk2dTextMesh>();
		}

		if (this.BackgroundSprite == null)
		{
			this.BackgroundSprite = this.GetComponentInChildren<tk2dSprite>();
		}

		if (this.TextMesh == null)
		{
			Debug.LogError("No text mesh found!!", gameObject);
			gameObject.SetActive(false);
		}

		if (this.BackgroundSprite == null)
		{
			Debug.LogError("No background sprite found!!", gameObject);
			gameObject.SetActive(false);
		}
	}

	private void UpdateText(string _newText, Vector2 _offset)
	{
		this.mOffset = _offset;

		if (this.TextMesh != null)
		{
			this.TextMesh.text = _newText;

			if (this.BackgroundSprite != null)
			{
				// Example: text bounds of 2 × 0.5 plus an offset of (0.2, 0.1) give 2.2 × 0.6, so
				// over an untrimmed sprite of 1.1 × 0.3 the scale is (2, 2, 1).
				Bounds lBounds = this.TextMesh.GetEstimatedMeshBoundsForString(_newText);
				lBounds.size += this.mOffset.ToVector3_XY();

				Vector3 lTrimmedBackgroundSize = this.BackgroundSprite.CurrentSprite.GetUntrimmedBounds().size;
				this.BackgroundSprite.scale = new Vector3(lBounds.size.x / lTrimmedBackgroundSize.x, lBounds.size.y / lTrimmedBackgroundSize.y, 1);
			}
		}

	}
}
