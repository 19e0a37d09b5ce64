/*
 * GameObject shortcuts that pass each call to the matching Transform extension on the object's own
 * transform.
 */
using System;
using UnityEngine;

public static class GameObjectExtension
{
	/// <summary>
	/// Traverses the hierarchy and applies the action to each GameObject.
	/// </summary>
	public static void TraverseAndApplyAction(this GameObject _g, System.Action<GameObject> _action)
	{
		// Each visited Transform is unwrapped to its GameObject before the action runs.
		_g.transform.TraverseAndApplyAction((_t) => {
			_action(_t.gameObject);
		});
	}

	/// <summary>
	/// Traverses the hierarchy and applies the action to each component
	/// of the specified type. 
	/// </summary>
	public static void TraverseAndApplyAction<T>(this GameObject _g, System.Action<T> _action) where T : Component
	{
		_g.transform.TraverseAndApplyAction<T>(_action);
	}
	/// <summary>
	/// Traverses the transform hierarchy until it has found a child with the same name.
	/// Does not find the parent game object!
	/// </summary>
	public static GameObject FindChildWithName(this GameObject _g, string _childName, StringComparison _comparison = StringComparison.InvariantCultureIgnoreCase, bool _recursive = true)
	{
		// @info: this function will try to find a child with the gameobject name we pass!	
		Transform child = _g.transform.FindChildWithName (_childName, _comparison, _recursive);
		// By default the name match ignores case and the search is recursive; Unity's bool
		// conversion is false when nothing was found, and then null is returned.
		if (child)
			return child.gameObject;

		return null;
	}

	public static T GetComponentInParents<T>(this GameObject _g) where T: Component
	{
		return _g.transform.GetComponentInParents<T> ();
	}
}
