/*
 * Holds one player's achievement progress in serializable form.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PlayerAchievementStateData
{
	/// <summary>
	/// Starts every collection empty rather than null.
	/// </summary>
	public PlayerAchievementStateData()
	{
		counters = new List<PlayerAchievementCounter>();
		hashSets = new List<PlayerAchievementHashSet>();
		reached = new string[0];
		claimed = new string[0];
	}
	
	/// <summary>
	/// The private setters mean callers add to these lists rather than replace them.
	/// </summary>
	public List<PlayerAchievementCounter> counters { get; private set; }
	public List<PlayerAchievementHashSet> hashSets { get; private set; }
	public string[] reached { get; set; }
	public string[] claimed { get; set; }
}
