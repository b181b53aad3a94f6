// Stands in for UnityScript.Lang.Array (UnityScript.Lang.dll), UnityScript's growable, untyped
// JavaScript-style array: only the members the game's scripts call.
using System.Collections;
using System.Collections.Generic;

namespace UnityScript.Lang
{
	public class Array : IEnumerable
	{
		private readonly List<object> items = new List<object>();

		public Array()
		{
		}

		public int length
		{
			get { return items.Count; }
		}

		/// <summary>
		/// Setting an index past the end grows the array, filling the gap with nulls.
		/// </summary>
		public object this[int index]
		{
			get { return items[index]; }
			set
			{
				while (items.Count <= index) items.Add(null);
				items[index] = value;
			}
		}

		public void push(object value)
		{
			items.Add(value);
		}

		public IEnumerator GetEnumerator()
		{
			return items.GetEnumerator();
		}
	}
}
