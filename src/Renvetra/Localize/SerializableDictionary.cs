/*
 * Makes dictionaries that Unity can serialize by mirroring their contents into [SerializeField]
 * lists. OnBeforeSerialize rebuilds the lists from the dictionary, and OnAfterDeserialize rebuilds
 * the dictionary from the lists. The list-valued form stores all values in one flat list plus a
 * count per key. The Dict classes fix the generic types.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Renvetra.Localize
{
	[Serializable]
	public class DictIntString : SerializableDictionary<int, string>
	{
	}

	/// <summary>
	/// Dictionary that Unity can serialize: the pairs are copied into two parallel lists before
	/// serializing and read back from them after.
	/// </summary>
	[Serializable]
	public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>,
		ISerializationCallbackReceiver
	{
		[SerializeField]
		private List<TKey> keys = new List<TKey>();

		[SerializeField]
		private List<TValue> values = new List<TValue>();

		public void OnBeforeSerialize ()
		{
			// Cleared first so each save reflects the current contents rather than adding to the
			// last save's lists.
			keys.Clear();
			values.Clear();
			foreach (KeyValuePair<TKey, TValue> pair in this)
			{
				keys.Add(pair.Key);
				values.Add(pair.Value);
			}
		}

		public void OnAfterDeserialize ()
		{
			Clear();

			// A count mismatch means a key or value type did not serialize. Add also throws on a
			// duplicate key.
			if (keys.Count != values.Count)
				throw new Exception(string.Format("there are {0} keys and {1} values after deserialization. Make sure that both key and value types are serializable.", keys.Count, values.Count));

			for (int i = 0; i < keys.Count; i++)
				Add(keys[i], values[i]);
		}
	}

	/// <summary>
	/// List-supporting Serializable Dictionary
	/// </summary>
	[Serializable]
	public class SerializableDictionaryList<TKey, TValue> : Dictionary<TKey, List<TValue>>,
		ISerializationCallbackReceiver
	{
		[SerializeField]
		private List<TKey> keys = new List<TKey>();

		[SerializeField]
		private List<TValue> values = new List<TValue>();

		[SerializeField]
		private List<int> valuesCount = new List<int>();

		public void OnBeforeSerialize ()
		{
			keys.Clear();
			values.Clear();
			valuesCount.Clear();
			foreach (KeyValuePair<TKey, List<TValue>> pair in this)
			{
				keys.Add(pair.Key);
				// Example: {a:[x,y], b:[z]} becomes keys [a,b], values [x,y,z] and counts [2,1].
				values.AddRange(pair.Value);
				valuesCount.Add(pair.Value.Count);
			}
		}

		public void OnAfterDeserialize ()
		{
			Clear();

			if (keys.Count != valuesCount.Count)
				throw new Exception(string.Format("there are {0} keys and {1} values-count after deserialization. Make sure that both key and value types are serializable.", keys.Count, valuesCount.Count));

			int counter = 0;
			for (int i = 0; i < keys.Count; i++)
			{
				// Reads each key's run from the flat list: with counts [2,1] this takes
				// GetRange(0,2) and then GetRange(2,1).
				List<TValue> list = values.GetRange (counter, valuesCount[i]);
				Add(keys[i], list);
				counter += valuesCount[i];
			}
		}
	}

	[Serializable]
	public class DictLocalizeGroup : SerializableDictionaryList<string, Renvetra.Localize.LocalizeKey>
	{
	}

	[Serializable]
	public class DictLocalizeData : SerializableDictionary<Renvetra.Localize.LocalizeKey, string>
	{
	}
}
