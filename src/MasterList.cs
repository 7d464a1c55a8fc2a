using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A table of game data rows sent by the game server at login, one list per name. Each row is
/// read by its entry's InitFromJson and indexed by Id; OnInit runs after all rows are read.
/// </summary>
public abstract class MasterList<TList, TEntry>
	where TList : MasterList<TList, TEntry>, new()
	where TEntry : MasterListEntry, new()
{
	private static TList instance;

	private readonly string name;
	private readonly Dictionary<string, TEntry> entriesById = new Dictionary<string, TEntry>();

	public List<TEntry> Entries = new List<TEntry>();

	public static TList Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new TList();
			}
			return instance;
		}
	}

	protected MasterList(string name)
	{
		this.name = name;
	}

	/// <summary>
	/// Asks the game server for the rows of this list and reads them; onLoaded gets false when
	/// the server gave no rows (the entries read before are kept).
	/// </summary>
	public static void ReadFromServer(Action<bool, TList> onLoaded = null)
	{
		// Read into a fresh list, so the indexes that OnInit builds start empty on every login.
		TList list = new TList();
		MonoBehaviorSingleton<GameServer>.Instance.ReadMasterList(list.name, delegate(ArrayList rows)
		{
			if (rows == null)
			{
				Debug.LogError("Master list '" + list.name + "' could not be read");
				if (onLoaded != null)
					onLoaded(false, Instance);
				return;
			}
			list.InitFromJson(rows);
			instance = list;
			if (onLoaded != null)
				onLoaded(true, list);
		});
	}

	/// <summary>
	/// Replaces the entries with the given rows (JSON objects), then runs OnInit.
	/// </summary>
	public void InitFromJson(ArrayList rows)
	{
		Entries.Clear();
		entriesById.Clear();
		foreach (object row in rows)
		{
			Hashtable ht = row as Hashtable;
			if (ht == null)
				continue;
			TEntry entry = new TEntry();
			entry.InitFromJson(ht);
			Entries.Add(entry);
			if (entry.Id != null)
				entriesById[entry.Id] = entry;
		}
		OnInit();
	}

	/// <summary>
	/// Answers null for an unknown id.
	/// </summary>
	public TEntry GetEntryById(string id)
	{
		TEntry entry;
		if (id == null || !entriesById.TryGetValue(id, out entry))
			return null;
		return entry;
	}

	protected virtual void OnInit()
	{
	}
}
