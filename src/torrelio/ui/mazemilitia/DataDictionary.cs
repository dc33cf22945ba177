using System;
using System.Collections.Generic;

namespace torrelio.ui.mazemilitia
{
	/// <summary>
	/// A saved map from a gun's name to a number (upgrade level, ammo, kills). Each change is
	/// raised under the map's key prefix followed by the name.
	/// </summary>
	[Serializable]
	public class DataDictionary
	{
		public Dictionary<string, int> entries = new Dictionary<string, int>();
		private readonly string _keyPrefix;
		private readonly Action<string, object> _changed;

		public DataDictionary(string keyPrefix, Action<string, object> changed)
		{
			_keyPrefix = keyPrefix;
			_changed = changed;
		}

		public int this[string name]
		{
			get { return entries[name]; }
			set
			{
				entries[name] = value;
				_changed(_keyPrefix + name, value);
			}
		}

		public bool Contains(string name)
		{
			return entries.ContainsKey(name);
		}

		public void Add(string name, int value)
		{
			entries.Add(name, value);
			_changed(_keyPrefix + name, value);
		}

		/// <summary>Raises every entry as changed, so that all of them are sent again.</summary>
		public void MakeAllEntriesDirty()
		{
			foreach (KeyValuePair<string, int> entry in new List<KeyValuePair<string, int>>(entries))
				_changed(_keyPrefix + entry.Key, entry.Value);
		}
	}
}
