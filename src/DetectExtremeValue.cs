/*
 * Records the lowest and highest value seen under each key and logs whenever a new value widens
 * those bounds. DetectExtremeValues is a static instance holding one DetectExtremeValue per key.
 * Its first value for a key only creates the entry and logs nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class DetectExtremeValue {
	string name = "unnamed";
	float minValue = float.MinValue;
	float maxValue = float.MaxValue;
	
	/// <summary>
	/// The constructor overwrites the float.MinValue and float.MaxValue initialisers, so both
	/// bounds start at the first value.
	/// </summary>
	public DetectExtremeValue(string name, float value) {
		this.name = name;
		minValue = value;
		maxValue = value;
	}
	
	public bool Update(float value) {
		bool extremeValuesChanged = false;
		
		// Values that Mathfx.IsInvalid rejects are logged and reported as a change, but the bounds
		// are left untouched.
		if(Mathfx.IsInvalid(value)) {
			Debug.Log("DetectExtremValues: value " + name + " is invalid: " + value);
			extremeValuesChanged = true;
		} else {
			// Example: created with 5, then 3 gives min 3 and returns true, 4 returns false, and 9
			// gives max 9.
			if(value < minValue) {
				minValue = value;
				extremeValuesChanged = true;
			} else if(value > maxValue) {
				maxValue = value;
				extremeValuesChanged = true;
			}
			if(extremeValuesChanged)
				Debug.Log("DetectExtremValues: value " + name + " new extreme bounds: " + minValue + "  " + maxValue);
		}
		
		return extremeValuesChanged;
	}
}

public class DetectExtremeValues {
	Dictionary<string, DetectExtremeValue> values = new Dictionary<string, DetectExtremeValue>();
	
	public static DetectExtremeValues instance = new DetectExtremeValues();
	
	public void TestFloat(float value, string key) {
		if(!values.ContainsKey(key)) {
			values.Add(key, new DetectExtremeValue(key, value));
		} else {
			DetectExtremeValue extremeValue = values[key];
			
			// The change flag that Update returns is ignored here.
			extremeValue.Update(value);
		}
	}
	
	public void TestVector(Vector3 value, string key) {
		// A vector is tracked as three keys by appending X, Y and Z to key.
		TestFloat(value.x, key + "X");
		TestFloat(value.y, key + "Y");
		TestFloat(value.z, key + "Z");
	}
}
