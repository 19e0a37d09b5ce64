/*
 * Extension methods for walking and editing Transform hierarchies: depth-first traversal with an
 * action, name search among descendants, upward component lookup, and scale helpers.
 */
using UnityEngine;
using System;

public static class TransformExtension
{
    public static void TraverseAndApplyAction(this Transform _t, Action<Transform> _action)
    {
        // The node is visited before its children, so every parent is handled before its subtree.
        _action(_t);

        int childCount = _t.childCount;
        for (int i = 0; i < childCount; ++i)
        {
            _t.GetChild(i).TraverseAndApplyAction(_action);
        }
    }

    public static void TraverseAndApplyAction<T>(this Transform _t, Action<T> _action) where T : Component
    {
        // Passing true includes inactive objects, and the result also contains components on _t
        // itself.
        T[] components = _t.GetComponentsInChildren<T>(true);
        foreach (T comp in components)
        {
            _action(comp);
        }
    }

	/// <summary>
	/// Searches depth-first, so a match deep under an earlier child wins over a later direct child;
	/// _t itself is never compared, and null is returned when nothing matches.
	/// </summary>
	public static Transform FindChildWithName(this Transform _t, string _childName, StringComparison _comparison = StringComparison.InvariantCultureIgnoreCase, bool _recursive = true)
	{
		int childCount = _t.childCount;
		for (int i = 0; i < childCount; ++i)
		{
			Transform currentChild = _t.GetChild(i);
			if (currentChild.name.Equals(_childName, _comparison))
			{
				return currentChild;
			}

			if (_recursive)
			{
				Transform childsChild = currentChild.FindChildWithName(_childName, _comparison, _recursive);
				if (childsChild)
				{
					return childsChild;
				}
			}
		}

		return null;
	}

    public static T GetComponentInParents<T>(this Transform _t) where T : Component
    {
        T comp = null;
        // Checks _t first, then each parent up to the root, and returns null if none has a T.
        while (_t != null && comp == null)
        {
            comp = _t.GetComponent<T>();
            _t = _t.parent;
        }
        return comp;
    }

	public static float GetUniformScaling(this Transform _transform)
	{
		Vector3 uniformScaling = new Vector3(Mathf.Abs(_transform.localScale.x), Mathf.Abs(_transform.localScale.y), Mathf.Abs(_transform.localScale.z));
		// Takes the largest absolute axis, so a local scale of (-3, 1, 2) gives 3.
		return Mathf.Max(uniformScaling.x, Mathf.Max(uniformScaling.y, uniformScaling.z));
	}

	public static void SetParentWithoutScaling(this Transform _transform, Transform _parent)
	{
		Vector3 localScale = _transform.localScale;
		// Assigning parent keeps the world transform and so alters localScale; restoring the saved
		// value keeps the local scale unchanged.
		_transform.parent = _parent;
		_transform.localScale = localScale;
	}

    public static void ResetPosRotScale(this Transform _transform)
    {
        _transform.localScale = Vector3.one;
        // Sets all three local values back to identity relative to the parent.
        _transform.localPosition = Vector3.zero;
        _transform.localRotation = Quaternion.identity;
    }
}
