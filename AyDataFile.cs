/*
 * Persists several components to one JSON file. An optional root member reads and writes the
 * top-level object, and each member registered by key gets the sub-object under that key. Add
 * members before calling Save or Load, since both walk the current member table. When no file
 * exists, Load builds the object from each member's SetDefault instead.
 */
using UnityEngine;
using System.Collections.Generic;
using SelraLin;

public class AyDataFile
{
	public interface Member
	{
		void OnSave(JSObject obj);
		void OnLoad(JSObject obj);
		void SetDefault(JSObject obj);
	}

	private string fileName;

	private bool usesEncryption;

	private Member root;

	private Dictionary<string, Member> childMembers = new Dictionary<string, Member>();

	private JSObject latestInfo;

	public AyDataFile(string fileName_, bool usesEncryption_, Member root_ = null)
	{
		fileName = fileName_;
		usesEncryption = usesEncryption_;
		root = root_;
	}

	/// <summary>
	/// Returns false and keeps the earlier member when the key is already taken.
	/// </summary>
	public bool AddMember(string key, Member child)
	{
		bool added = false;
		if (!childMembers.ContainsKey(key))
		{
			childMembers[key] = child;
			added = true;
		}
		return added;
	}

	public void Save()
	{
		latestInfo = new JSObject();
		if (root != null)
		{
			root.OnSave(latestInfo);
		}

		foreach (var kvp in childMembers)
		{
			// A key the root already wrote is skipped, so the root's value wins over the child's.
			if (!latestInfo.Has(kvp.Key))
			{
				var subObj = latestInfo[kvp.Key];
				kvp.Value.OnSave(subObj);
			}
			else
			{
				Debug.Log("duplicate key names");
			}
		}
		AyUtil.StringToFile(latestInfo.ToJSON(), fileName, usesEncryption);
	}

	public void Load()
	{
		var data = AyUtil.StringFromFile(fileName, usesEncryption);

		if (data == string.Empty)
		{//File not found, build default data.
			latestInfo = BuildDefaults();
		}
		else
		{
			latestInfo = JSObject.FromJSON(data);
		}

		if (root != null)
		{
			root.OnLoad(latestInfo);
		}

		foreach (var kvp in childMembers)
		{
			var subObj = latestInfo[kvp.Key];
			kvp.Value.OnLoad(subObj);
		}
	}

	private JSObject BuildDefaults()
	{
		var obj = new JSObject();

		if(root != null)
		{
			root.SetDefault(obj);
		}
		foreach (var kvp in childMembers)
		{
			var subObj = obj[kvp.Key];
			kvp.Value.SetDefault(subObj);
		}
		return obj;
	}
}
