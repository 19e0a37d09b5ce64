/*
 * Parses a JSON object string with Json.Deserialize and offers typed lookups by key; Get throws on
 * a missing key.
 */
namespace MiniJSON {
	using System;
	using System.Collections.Generic;

	public class JSONData
	{
		private Dictionary<string,object> mData;

		public JSONData(string _data)
		{
			mData = Json.Deserialize(_data) as Dictionary<string,object>;
		}

		public bool Has(string _key)
		{
			return mData.ContainsKey(_key);
		}

		public object Get(string _key)
		{
			return mData[_key];
		}

		public long GetLong(string _key)
		{
			// The value must be a boxed long for this unboxing to work; GetInt then truncates it
			// to int.
			return (long)Get(_key);
		}

		public int GetInt(string _key)
		{
			return (int)GetLong(_key);
		}

		public double GetDouble(string _key)
		{
			return Convert.ToDouble(Get(_key));
		}

		public float GetFloat(string _key)
		{
			return (float)GetDouble(_key);
		}

		public string GetStr(string _key)
		{
			return (string)Get(_key);
		}

		public List<object> GetList(string _key)
		{
			return (List<object>)Get(_key);
		}
	}
}
