/*
 * Static helpers that edit a caller's T[] in place: each change copies the array into a List<T>,
 * edits the list and assigns a new array back through the ref parameter, so other references to
 * the old array keep the old contents.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

public static class ArrayUtils
{
    public static void AddElement<T>(ref T[] _array, T _id)
    {
        // Only AddElement treats a null array as empty; the other methods pass it straight to the
        // List constructor or to Length.
        List<T> _list = _array == null ? new List<T>() :  new List<T>(_array);
        _list.Add(_id);
        _array = _list.ToArray();
    }
    public static void RemoveElement<T>(ref T[] _array, T _id)
    {
        List<T> _list = new List<T>(_array);
        _list.Remove(_id);
        _array = _list.ToArray();
    }
    public static void ReplaceElement<T>(ref T[] _array, T _id, T _idresult)
    {
        List<T> _list = new List<T>(_array);
        // List.Remove drops only the first equal element and does nothing if none matches; the
        // replacement is still appended at the end, e.g. {1,2,3} with 2 → 9 gives {1,3,9}.
        _list.Remove(_id);
        _list.Add(_idresult);
        _array = _list.ToArray();
    }
    public static bool HasElement<T>(ref T[] _array, T _id)
    {
        for (int i = _array.Length - 1; i >= 0; --i)
        {
            if (_array[i].Equals(_id))
                return true;
        }
        return false;
    }
}
