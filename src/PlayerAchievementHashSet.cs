/*
 * Holds a named set of distinct identifiers. Duplicate adds collapse, so GetCount counts each
 * identifier once.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class PlayerAchievementHashSet
{
	readonly HashSet<string> _hashes = new HashSet<string>();

	public string hashSetId { get; set; }

	public string[] hashes
	{
		// ToArray returns a new array, so editing it does not change the set.
		get { return _hashes.ToArray(); }
		set 
		{
			// Replaces rather than merges; a null array leaves the set empty.
			_hashes.Clear();

			if (value == null) return;

			for (var i = 0; i < value.Length; ++i)
			{
				var hash = value[i];
				_hashes.Add(hash);
			}
		}
	}

	public void Add(string identifier)
	{
		_hashes.Add(identifier);
	}

	public bool Contains(string identifier)
	{
		return _hashes.Contains(identifier);
	}

	public int GetCount()
	{
		return _hashes.Count;
	}
}
