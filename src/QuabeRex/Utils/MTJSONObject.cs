/*
 * Holds one JSON value of any kind in a single mutable node, with a type tag saying which of the
 * bool, number, string, list or dictionary fields is live. Create turns ordinary .NET values,
 * nested collections included, into node trees. The typed getters read any node as bool, integer,
 * double or string by converting or parsing it, never by failing. Get, TryGet and the Get* helpers
 * read a dictionary node and fall back to defaults when a key is missing or holds JSON null. Set
 * and Add grow a node, first turning it into a dictionary or list if needed, and text output goes
 * through MTJSON.Serialize.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace QuabeRex.Utils
{
	public class MTJSONObject
	{
		private enum JsonType
		{
			Null,
			Bool,
			Number,
			String,
			List,
			Dict,
		}

		/// <summary>
		/// Decides which of the fields below carries the value; the others keep whatever they held
		/// and every getter ignores them.
		/// </summary>
		private JsonType _type;
		private bool _b;
		private double _n;
		/// <summary>
		/// Numbers are kept both as _l and _n, and _isInteger says which one is exact, so a long
		/// keeps all 64 bits instead of being rounded through a double.
		/// </summary>
		private long _l;
		private bool _isInteger;
		private string _s;
		private List<MTJSONObject> _list;
		private Dictionary<string, MTJSONObject> _dict;

		internal MTJSONObject()
		{
			_type = JsonType.Null;
		}

		internal MTJSONObject(bool value)
		{
			_type = JsonType.Bool;
			_b = value;
		}

		internal MTJSONObject(long value)
		{
			_type = JsonType.Number;
			_l = value;
			_n = value;
			_isInteger = true;
		}

		internal MTJSONObject(double value)
		{
			_type = JsonType.Number;
			_n = value;
			// Truncated toward zero, e.g. 2.7 gives 2 and -2.7 gives -2; the l getter truncates _n
			// the same way for non-integers.
			_l = (long)value;
			_isInteger = false;
		}

		internal MTJSONObject(string value)
		{
			// A null string becomes a JSON null node, not a string node holding null.
			if (value == null)
			{
				_type = JsonType.Null;
				return;
			}
			_type = JsonType.String;
			_s = value;
		}

		internal MTJSONObject(List<MTJSONObject> value)
		{
			_type = JsonType.List;
			// A null argument gives an empty container, so _list is never null while the tag says
			// List; the dictionary constructor below does the same for _dict.
			_list = value ?? new List<MTJSONObject>();
		}

		internal MTJSONObject(Dictionary<string, MTJSONObject> value)
		{
			_type = JsonType.Dict;
			_dict = value ?? new Dictionary<string, MTJSONObject>();
		}

		public static MTJSONObject CreateDict()
		{
			return new MTJSONObject(new Dictionary<string, MTJSONObject>());
		}

		public static MTJSONObject CreateList()
		{
			return new MTJSONObject(new List<MTJSONObject>());
		}

		/// <summary>
		/// Order matters: an existing node is returned as is, not copied; string is tested before
		/// IEnumerable because a string is enumerable too; enums and every integer type become
		/// exact longs; IDictionary is tested before IEnumerable. Anything else falls back to its
		/// ToString(). A null input returns C# null rather than a Null node.
		/// </summary>
		internal static MTJSONObject Create(object value)
		{
			if (value == null)
			{
				return null;
			}
			MTJSONObject json = value as MTJSONObject;
			if (json != null)
			{
				return json;
			}
			if (value is string)
			{
				return new MTJSONObject((string)value);
			}
			if (value is bool)
			{
				return new MTJSONObject((bool)value);
			}
			if (value is Enum)
			{
				return new MTJSONObject(Convert.ToInt64(value));
			}
			if (value is int || value is long || value is short || value is byte || value is sbyte || value is ushort || value is uint || value is ulong)
			{
				return new MTJSONObject(Convert.ToInt64(value));
			}
			if (value is float || value is double || value is decimal)
			{
				return new MTJSONObject(Convert.ToDouble(value));
			}
			if (value is char)
			{
				return new MTJSONObject(value.ToString());
			}
			IDictionary dictionary = value as IDictionary;
			if (dictionary != null)
			{
				MTJSONObject ret = CreateDict();
				foreach (DictionaryEntry entry in dictionary)
				{
					// Keys are turned into text with the invariant culture, so two keys with the
					// same text land on one entry and the later one wins.
					ret._dict[Convert.ToString(entry.Key, CultureInfo.InvariantCulture)] = Create(entry.Value);
				}
				return ret;
			}
			IEnumerable enumerable = value as IEnumerable;
			if (enumerable != null)
			{
				MTJSONObject ret = CreateList();
				foreach (object item in enumerable)
				{
					ret._list.Add(Create(item));
				}
				return ret;
			}
			return new MTJSONObject(value.ToString());
		}

		public bool isNull
		{
			get { return _type == JsonType.Null; }
		}

		public bool isList
		{
			get { return _type == JsonType.List; }
		}

		public bool isDict
		{
			get { return _type == JsonType.Dict; }
		}

		public List<MTJSONObject> list
		{
			get { return _list; }
		}

		public Dictionary<string, MTJSONObject> dict
		{
			get { return _dict; }
		}

		/// <summary>
		/// Scalars and null count as 0.
		/// </summary>
		public int count
		{
			get
			{
				switch (_type)
				{
					case JsonType.List:
						return _list.Count;
					case JsonType.Dict:
						return _dict.Count;
					default:
						return 0;
				}
			}
		}

		/// <summary>
		/// Numbers are true when non-zero. Strings go through bool.TryParse, which ignores case,
		/// and otherwise only "1" is true. Null, lists and dictionaries are false.
		/// </summary>
		public bool b
		{
			get
			{
				switch (_type)
				{
					case JsonType.Bool:
						return _b;
					case JsonType.Number:
						return _n != 0;
					case JsonType.String:
						bool ret;
						if (bool.TryParse(_s, out ret))
						{
							return ret;
						}
						return _s == "1";
					default:
						return false;
				}
			}
		}

		/// <summary>
		/// A string is parsed as an integer first and then as a float that is truncated, e.g. "42"
		/// gives 42 and "3.9" gives 3. Unparsable text, null, lists and dictionaries give 0.
		/// </summary>
		public long l
		{
			get
			{
				switch (_type)
				{
					case JsonType.Bool:
						return _b ? 1 : 0;
					case JsonType.Number:
						return _isInteger ? _l : (long)_n;
					case JsonType.String:
						long ret;
						if (long.TryParse(_s, NumberStyles.Integer, CultureInfo.InvariantCulture, out ret))
						{
							return ret;
						}
						double d;
						if (double.TryParse(_s, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
						{
							return (long)d;
						}
						return 0;
					default:
						return 0;
				}
			}
		}

		/// <summary>
		/// A plain cast of l, so values outside the int range wrap around instead of failing.
		/// </summary>
		public int i
		{
			get { return (int)l; }
		}

		/// <summary>
		/// Integer nodes return _l converted to double; unparsable strings, null and containers
		/// give 0.
		/// </summary>
		public double d
		{
			get
			{
				switch (_type)
				{
					case JsonType.Bool:
						return _b ? 1 : 0;
					case JsonType.Number:
						return _isInteger ? _l : _n;
					case JsonType.String:
						double ret;
						if (double.TryParse(_s, NumberStyles.Float, CultureInfo.InvariantCulture, out ret))
						{
							return ret;
						}
						return 0;
					default:
						return 0;
				}
			}
		}

		public float f
		{
			get { return (float)d; }
		}

		/// <summary>
		/// Non-integer numbers use the round-trip "R" format, so parsing the text gives back the
		/// same double. Lists and dictionaries return their serialized JSON.
		/// </summary>
		public string s
		{
			get
			{
				switch (_type)
				{
					case JsonType.String:
						return _s;
					case JsonType.Bool:
						return _b ? "true" : "false";
					case JsonType.Number:
						return _isInteger ? _l.ToString(CultureInfo.InvariantCulture) : _n.ToString("R", CultureInfo.InvariantCulture);
					case JsonType.Null:
						return null;
					default:
						return MTJSON.Serialize(this);
				}
			}
		}

		/// <summary>
		/// Returns the live list or dictionary, so changes made through it change this node.
		/// </summary>
		public object o
		{
			get
			{
				switch (_type)
				{
					case JsonType.Bool:
						return _b;
					case JsonType.Number:
						return _isInteger ? (object)_l : _n;
					case JsonType.String:
						return _s;
					case JsonType.List:
						return _list;
					case JsonType.Dict:
						return _dict;
					default:
						return null;
				}
			}
		}

		public MTJSONObject this[string key]
		{
			get { return Get(key); }
			set { Set(key, value); }
		}

		/// <summary>
		/// Setting does nothing on a non-list node. On a list, an index outside 0 to count - 1
		/// throws from List, whereas Get(int) returns null.
		/// </summary>
		public MTJSONObject this[int index]
		{
			get { return Get(index); }
			set
			{
				if (_type == JsonType.List)
				{
					_list[index] = value;
				}
			}
		}

		/// <summary>
		/// Returns null both for a missing key and for a node that is not a dictionary. A stored
		/// JSON null comes back as a Null node, which the Get* helpers below treat the same as a
		/// missing key.
		/// </summary>
		public MTJSONObject Get(string key)
		{
			MTJSONObject ret;
			if (_type == JsonType.Dict && key != null && _dict.TryGetValue(key, out ret))
			{
				return ret;
			}
			return null;
		}

		public MTJSONObject Get(int index)
		{
			if (_type == JsonType.List && index >= 0 && index < _list.Count)
			{
				return _list[index];
			}
			return null;
		}

		public bool TryGet(string key, out MTJSONObject value)
		{
			value = Get(key);
			return value != null;
		}

		public bool GetBool(string key, bool defaultValue = false)
		{
			MTJSONObject value = Get(key);
			return value == null || value.isNull ? defaultValue : value.b;
		}

		public int GetInt(string key, int defaultValue = 0)
		{
			MTJSONObject value = Get(key);
			return value == null || value.isNull ? defaultValue : value.i;
		}

		public long GetLong(string key, long defaultValue = 0)
		{
			MTJSONObject value = Get(key);
			return value == null || value.isNull ? defaultValue : value.l;
		}

		public float GetFloat(string key, float defaultValue = 0f)
		{
			MTJSONObject value = Get(key);
			return value == null || value.isNull ? defaultValue : value.f;
		}

		public double GetDouble(string key, double defaultValue = 0)
		{
			MTJSONObject value = Get(key);
			return value == null || value.isNull ? defaultValue : value.d;
		}

		public string GetString(string key, string defaultValue = null)
		{
			MTJSONObject value = Get(key);
			return value == null || value.isNull ? defaultValue : value.s;
		}

		/// <summary>
		/// A node that is not a dictionary is first made an empty one, which drops anything it
		/// held. The value goes through Create, so passing null stores C# null under the key, and
		/// Get then returns null for it.
		/// </summary>
		public void Set(string key, object value)
		{
			if (_type != JsonType.Dict)
			{
				ToDict();
			}
			_dict[key] = Create(value);
		}

		public void Add(string key, object value)
		{
			Set(key, value);
		}

		public void Add(object value)
		{
			// Likewise, a node that is not a list is emptied into a list before the value is
			// appended.
			if (_type != JsonType.List)
			{
				ToList();
			}
			_list.Add(Create(value));
		}

		public bool Remove(string key)
		{
			return _type == JsonType.Dict && key != null && _dict.Remove(key);
		}

		public void Clear()
		{
			if (_type == JsonType.List)
			{
				_list.Clear();
			}
			else if (_type == JsonType.Dict)
			{
				_dict.Clear();
			}
		}

		public void ChangeKeyName(string oldKey, string newKey)
		{
			MTJSONObject value;
			// Nothing happens unless this is a dictionary holding oldKey. An entry already under
			// newKey is overwritten by the moved value.
			if (_type != JsonType.Dict || oldKey == newKey || !_dict.TryGetValue(oldKey, out value))
			{
				return;
			}
			_dict.Remove(oldKey);
			_dict[newKey] = value;
		}

		/// <summary>
		/// Lists and dictionaries are copied deeply, item by item, with null items kept as null;
		/// scalar nodes are copied field by field.
		/// </summary>
		public MTJSONObject Clone()
		{
			switch (_type)
			{
				case JsonType.List:
					MTJSONObject retList = CreateList();
					foreach (MTJSONObject item in _list)
					{
						retList._list.Add(item == null ? null : item.Clone());
					}
					return retList;
				case JsonType.Dict:
					MTJSONObject retDict = CreateDict();
					foreach (KeyValuePair<string, MTJSONObject> item in _dict)
					{
						retDict._dict[item.Key] = item.Value == null ? null : item.Value.Clone();
					}
					return retDict;
				default:
					return (MTJSONObject)MemberwiseClone();
			}
		}

		private void ToDict()
		{
			// Only the container fields are reset; the scalar fields keep their old values, but
			// the new tag makes every getter ignore them.
			_type = JsonType.Dict;
			_dict = new Dictionary<string, MTJSONObject>();
			_list = null;
		}

		private void ToList()
		{
			_type = JsonType.List;
			_list = new List<MTJSONObject>();
			_dict = null;
		}

		public override string ToString()
		{
			return MTJSON.Serialize(this);
		}
	}
}
