/*
 * A serializable pair: a counter ID and the player's count for it.
 */
using System;

[Serializable]
public class PlayerAchievementCounter
{
	public string counterId { get; set; }
	public int count { get; set; }
}
