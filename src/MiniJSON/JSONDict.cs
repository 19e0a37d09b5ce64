/*
 * A Dictionary subclass adding typed getters: each one fetches the raw value by key through Get
 * and then casts or converts it to the requested type.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using MiniJSON;
namespace MiniJSON
{
    public class JSONDict<TKey, TValue> : Dictionary<TKey, TValue>
    {
        public JSONDict() : base() {

        }
        public JSONDict(int capacity) : base(capacity) {

        }

        public object Get(TKey _key)
        {
            // The indexer throws KeyNotFoundException for an absent key, so every getter below
            // does too.
            return this[_key];
        }
        public long GetLong(TKey _key)
        {
            // This is an unboxing cast and works only when the stored value is a boxed long;
            // GetInt then narrows it, and in an unchecked context values outside int range lose
            // their high bits.
            return (long)Get(_key);
        }
        public int GetInt(TKey _key)
        {
            return (int)GetLong(_key);
        }
        public double GetDouble(TKey _key)
        {
            return Convert.ToDouble(Get(_key));
        }
        public float GetFloat(TKey _key)
        {
            return (float)GetDouble(_key);
        }
        public string GetStr(TKey _key)
        {
            return (string)Get(_key);
        }
        public List<object> GetList(TKey _key)
        {
            return (List<object>)Get(_key);
        }
        public bool GetBool(TKey _key)
        {
            return (bool)Get(_key);
        }
        public string[] GetStrArr(TKey _key)
        {
            List<string> str_list = new List<string>();

            List<object> _list_obj = GetList(_key);
            foreach (object _obj in _list_obj)
            {
                str_list.Add(Convert.ToString(_obj));
            }
            return str_list.ToArray();
        }
        public int[] GetIntArr(TKey _key)
        {
            List<int> int_list = new List<int>();

            List<object> _list_obj = GetList(_key);
            foreach (object _obj in _list_obj)
            {
                // Convert.ToInt32 rounds fractional values to the nearest even integer, e.g. 2.5
                // gives 2 and 3.5 gives 4, and throws OverflowException outside int range.
                int_list.Add(Convert.ToInt32(_obj));
            }
            return int_list.ToArray();
        }
    }
}
