/*
 * Defines the ScriptableObject assets behind localization. LocalizeBase holds the language options
 * and the default one. Each LocalizeData maps every LocalizeKey to its text for one language.
 * LocalizeKeyManager keeps the key names under integer indices. Each Initialize sets up the
 * object's collections and must run before the object is used.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Renvetra.Localize
{
	[Serializable]
	public class LocalizeBase : ScriptableObject
	{
		public LocalizeKey					CodeLocalizeKey;
		public LocalizeData					DefaultOption;
		public List<LocalizeData>			LocalizeOption;

		[SerializeField]
		public DictLocalizeGroup			LocalizeGroup;

		public void Initialize(LocalizeData defaultOption)
		{
			CodeLocalizeKey				= LocalizeKey.CODE_LOCALIZE;
			DefaultOption				= defaultOption;
			LocalizeOption				= new List<LocalizeData>();
			LocalizeOption.Add(defaultOption);
			LocalizeGroup				= new DictLocalizeGroup();
		}

		/// <summary>
		/// Matches the asset name exactly and returns the first hit, or null when none matches.
		/// </summary>
		public LocalizeData GetOption(string name)
		{
			foreach (var option in LocalizeOption)
			{
				if (option.name.Equals(name))
					return option;
			}
			return null;
		}

		public List<string> GetOptionNameList()
		{
			List<string> list		= new List<string>();
			foreach(var option in LocalizeOption)
			{
				list.Add(option.name);
			}

			return list;
		}
	}

	[Serializable]
	public class LocalizeData : ScriptableObject
	{
		[SerializeField, HideInInspector]
		public DictLocalizeData PairData;

		public void Initialize(LocalizeBase localizeBase)
		{
			PairData = new DictLocalizeData();
			SetNewKey(localizeBase.CodeLocalizeKey);
		}

		public void SetNewKey(LocalizeKey defaultCodeKey)
		{
			// Adds each enum value except the code key with empty text. Keys already present keep
			// their text, so this can run again after new keys are added.
			foreach (LocalizeKey element in Enum.GetValues(typeof(LocalizeKey)))
			{
				if (element != defaultCodeKey && !PairData.ContainsKey(element))
					PairData.Add(element, string.Empty);
			}
		}
	}

	[Serializable]
	public class LocalizeKeyManager : ScriptableObject
	{
		public const string			CODE_LOCALIZE = "CODE_LOCALIZE";

		[SerializeField]
		public DictIntString		LocalizeKeyList;

		[SerializeField]
		public int					LastIndex;

		public void Initialize()
		{
			LocalizeKeyList	= new DictIntString();
			// Index 0 is reserved for CODE_LOCALIZE, which Remove and Rename refuse to change.
			LocalizeKeyList.Add(0, CODE_LOCALIZE);

			LastIndex	= 0;
		}

		public void AddLocalizeKey(string key)
		{
			if(string.IsNullOrEmpty(key))
			{
				UnityEngine.Debug.LogError("Invalid Add Key, Null Key");
				return;
			}
			else if(LocalizeKeyList.ContainsValue(key))
			{
				UnityEngine.Debug.LogError("Invalid Add Key, Key Already Exists");
				return;
			}

			// Indices come from ++LastIndex and are never reused. After Initialize, adding A and B
			// gives indices 1 and 2; removing A and then adding C gives 3.
			LocalizeKeyList.Add(++LastIndex, key);
		}

		public void RemoveLocalizeKey(string key)
		{
			if (key.Equals(CODE_LOCALIZE))
			{
				UnityEngine.Debug.LogError("Cannot Modify Default Key: Code Localize");
				return;
			}

			int index = -1;
			// Linear search for the first entry with this name.
			foreach (var pair in LocalizeKeyList)
			{
				if (pair.Value.Equals(key))
				{
					index = pair.Key;
					break;
				}
			}

			if (index == -1)
			{
				UnityEngine.Debug.LogError("Unknown Key Value [" + key + "]");
			}
			else
			{
				LocalizeKeyList.Remove(index);
			}
		}

		public void RenameLocalizeKey(string before, string after)
		{
			if (before.Equals(CODE_LOCALIZE))
			{
				UnityEngine.Debug.LogError("Cannot Modify Default Key: Code Localize");
				return;
			}

			int index = -1;
			foreach(var pair in LocalizeKeyList)
			{
				if(pair.Value.Equals(before))
				{
					index = pair.Key;
					break;
				}
			}

			if(index == -1)
			{
				UnityEngine.Debug.LogError("Unknown Key Value [" + before + "]");
			}
			else
			{
				// The index stays the same; only the name changes.
				LocalizeKeyList[index] = after;
			}
		}

	}

}
