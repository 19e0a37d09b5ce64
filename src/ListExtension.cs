/*
 * Adds list accessors for the last element, an index clamped to the valid range, and an index
 * reduced by Mathfx.Modulus against the count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class ListExtension {

	public static T Last<T>(this List<T> _list){
		return _list[_list.Count-1];
	}

	public static T GetClamped<T>(this List<T> _list, int _index){
		return _list[Mathf.Clamp(_index, 0, _list.Count-1)];
	}

	public static T GetMod<T>(this List<T> _list, int _index){
		return _list[Mathfx.Modulus(_index, _list.Count)];
	}
}
