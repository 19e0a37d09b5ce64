/*
 * Exposes serialized inspector fields through public properties, so code and the Unity inspector
 * read and write the same storage. Every setter is guarded by the single private allowSetting
 * flag. A write either replaces the field or is silently ignored, and no exception or return value
 * tells the caller which happened. Getters are never gated. No setter validates its input, so
 * negative or zero counts, a null player or a null grid are stored as given, and any range checks
 * fall to whatever reads these values.
 */
using UnityEngine;
using DynamicLoadingKit;

/// <summary>
/// As a MonoBehaviour, its field defaults apply only until the inspector's serialized values
/// overwrite them: dynamic boundaries on, one inner row and column, a ring width of one, both axes
/// bounded, and the origin taken from this object.
/// </summary>
public class DynamicLoadingConfigurationForm : MonoBehaviour
{
	/// <summary>
	/// Gets or sets the player or the object that is representing the player.
	/// </summary>
	/// <value>
	/// The player.
	/// </value>
	public Transform Player
	{
		// Returns the serialized reference directly, which may be null if nothing was assigned in
		// the inspector.
		get { return player;}
		set
		{
			// A write while allowSetting is false leaves the previous reference in place, and the
			// caller cannot tell that the assignment was dropped.
			if (allowSetting)
			{
				player = value;
			}
		}
	}
	
	/// <summary>
	/// Gets or sets the world origin. There is a checkbox in the inspector which determines the use of this field. 
	/// When this field is not used the origin defaults to the position of the gameobject with the configuration script.
	/// </summary>
	/// <value>
	/// The world's origin.
	/// </value>
	public Vector3 WorldOrigin
	{
		// Returns the stored vector whatever UsePositionOfThisGameObjectAsOrigin holds; this
		// getter never substitutes the object's position, so a reader must check that flag itself.
		get { return originOfWorld;}
		set
		{
			if (allowSetting)
			{
				originOfWorld = value;
			}
		}
	}
	
	/// <summary>
	/// Gets or sets the world grid.
	/// </summary>
	/// <value>
	/// The world grid.
	/// </value>
	public WorldGrid World_Grid
	{
		get { return worldGrid;}
		// Replacing the grid is gated like every other setting, and a null value is accepted and
		// stored.
		set
		{
			if (allowSetting)
			{
				worldGrid = value;
			}
		}
	}
	
	/// <summary>
	/// Gets or sets a value indicating whether the world's origin is the position of
	/// the gameObject with the configuration script.
	/// </summary>
	/// <value>
	/// <c>true</c> if the gameObject position should be used; otherwise, <c>false</c>.
	/// </value>
	public bool UsePositionOfThisGameObjectAsOrigin
	{
		get { return usePositionOfThisGameObjectAsOrigin;}
		set
		{
			if (allowSetting)
			{
				usePositionOfThisGameObjectAsOrigin = value;
			}
		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether the boundaries should depend on the size of the tiles
	/// currently occupied by the player. This is true by default.
	/// Only if this is false the number of the inner rows and columns can be used, along with the outer rings.
	/// </summary>
	/// <value>
	/// <c>true</c> if dynamic boundaries should be used; otherwise, <c>false</c>.
	/// </value>
	public bool UseDynamicBoundaries
	{
		// Changing this flag leaves InnerRows, InnerColumns and OuterRingWidth untouched; those
		// three keep their stored values whichever way this is set.
		get { return useDynamicBoundaries;}
		set
		{
			if (allowSetting)
			{
				useDynamicBoundaries = value;
			}
		}
	}

	/// <summary>
	/// Sets a value indicating whether the world loops horizontally (is endless), so the world is a horizontal torus.
	/// </summary>
	/// <value>
	/// <c>true</c> if this instance is world horizontally endless; otherwise, <c>false</c>.
	/// </value>
	public bool IsHorizontalAxisEndless
	{
		// The horizontal and vertical flags are stored separately, so each axis can be set without
		// affecting the other.
		get { return isHorizontalAxisEndless;}
		set
		{
			if (allowSetting)
			{
				isHorizontalAxisEndless = value;
			}
		}
	}
	
	/// <summary>
	/// Sets a value indicating whether the world loops vertically (is endless), so the world is a vertical torus.
	/// </summary>
	/// <value>
	/// <c>true</c> if this instance is world vertically endless; otherwise, <c>false</c>.
	/// </value>
	public bool IsVerticalAxisEndless
	{
		get { return isVerticalAxisEndless;}
		set
		{
			if (allowSetting)
			{
				isVerticalAxisEndless = value;
			}
		}
	}
	
	/// <summary>
	/// Gets or sets the number of inner rows. 
	/// The inner rows and columns effectively define the inner field that is equivalent to the player's position.
	/// </summary>
	/// <value>
	/// The inner rows.
	/// </value>
	public int InnerRows
	{
		// Stored as given with no lower bound; for example, setting 0 or -2 here succeeds while
		// setting is allowed.
		get { return innerRows;}
		set
		{
			if (allowSetting)
			{
				innerRows = value;
			}
		}
	}
	
	/// <summary>
	/// Gets or sets the number of inner columns. 
	/// The inner rows and columns effectively define the inner field that is equivalent to the player's position.
	/// </summary>
	/// <value>
	/// The inner columns.
	/// </value>
	public int InnerColumns
	{
		// Same gate and lack of range checks as InnerRows; rows and columns may differ, for
		// example 3 rows by 1 column.
		get { return innerColumns;}
		set
		{
			if (allowSetting)
			{
				innerColumns = value;
			}
		}
	}
	
	/// <summary>
	/// Gets or sets the width of the outer ring. 
	/// This defines the number of rings around the inner field that are either ignored, recorded only or loaded with both the protagonist game logic and the mere recorded game info.
	/// </summary>
	/// <value>
	/// The width of the outer ring.
	/// </value>
	public int OuterRingWidth
	{
		// Counts whole rings around the inner field; with 1 inner row, 1 inner column and a width
		// of 1, the covered area would be 1 + 2 × 1 = 3 cells on each side, so 3 by 3.
		get { return outerRingWidth;}
		set
		{
			if (allowSetting)
			{
				outerRingWidth = value;
			}
		}
	}
	
	/// <summary>
	/// The player or the object that is representing the player. Please assign an object to this field.
	/// </summary>
	[SerializeField]
	private Transform player;

	/// <summary>
	/// The object that defines the dimensions of the world and is also used to reconstruct positions. Please use the prefab without any changes. 
	/// </summary>
	[SerializeField]
	private WorldGrid worldGrid;

	/// <summary>
	/// The origin of world. The origin can be different from the position of this object so that the inner field is centered differently. 
	/// </summary>
	[SerializeField]
	private Vector3 originOfWorld;

	/// <summary>
	/// It is possible not to use the dynamic boundaries and use the other four variables instead.
	/// </summary>
	[SerializeField]
	private bool useDynamicBoundaries = true;

	/// <summary>
	/// The number of inner rows. For example when showing only one inner row the player's position is the field that is in the middle row and the only column inside the main ring.
	/// This number defines the inner field (intended to hold all of the items that are within the heard distance of the player). 
	/// This one is active when the dynamic boundaries are inactive.
	/// </summary>
	[SerializeField]
	private int innerRows = 1;

	/// <summary>
	/// The number of inner columns. This number defines the inner field (intended to hold all of the items that are within the heard distance of the player).
	/// This one is active when the dynamic boundaries are inactive.
	/// </summary>
	[SerializeField]
	private int innerColumns = 1;

	/// <summary>
	/// The width of the outer ring. This defines the number of rings around the inner field that are either ignored, recorded only or loaded with both the protagonist game logic and
	/// the mere recorded game info. This one is active when the dynamic boundaries are inactive.
	/// </summary>
	[SerializeField]
	private int outerRingWidth = 1;

	/// <summary>
	/// Determines whether the world loop horizontally. This determines whether the world is a horizontal torus.
	/// </summary>
	[SerializeField]
	private bool isHorizontalAxisEndless = false;

	/// <summary>
	/// Determines whether the world loop vertically. This determines whether the world is a vertical torus. 
	/// </summary>
	[SerializeField]
	private bool isVerticalAxisEndless = false;

	/// <summary>
	/// Determines whether the position of this gameobject is used as origin of the world and its grid.
	/// </summary>
	[SerializeField]
	private bool usePositionOfThisGameObjectAsOrigin = true;
	
	/// <summary>
	/// Determines whether the setting of values is permitted. Should not be changed.
	/// </summary>
	private bool allowSetting = true;
}
