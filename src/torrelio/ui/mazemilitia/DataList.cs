using System;
using System.Collections.Generic;

namespace torrelio.ui.mazemilitia
{
	/// <summary>
	/// A saved list of names (owned or rented guns). A change is raised as the whole list,
	/// comma separated, under the list's key.
	/// </summary>
	[Serializable]
	public class DataList
	{
		public List<string> customList = new List<string>();
		private readonly string _key;
		private readonly Action<string, object> _changed;

		public DataList(string key, Action<string, object> changed)
		{
			_key = key;
			_changed = changed;
		}

		public int Count
		{
			get { return customList.Count; }
		}

		public string this[int index]
		{
			get { return customList[index]; }
		}

		public bool Contains(string item)
		{
			return customList.Contains(item);
		}

		public void Add(string item, bool raiseChange)
		{
			customList.Add(item);
			if (raiseChange)
				OnListChangedReturnsCommaSeperated();
		}

		public string OnListChangedReturnsCommaSeperated()
		{
			string value = string.Join(",", customList);
			_changed(_key, value);
			return value;
		}
	}
}
