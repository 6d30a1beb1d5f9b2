/*
 * One move as read-only data: link, start and end cells, speed, score, accuracy, flags, reward and
 * first-visit state.
 */
using UnityEngine;

public interface IMoveInfo
{
	LinkObject link { get; }

	CellObject startCell { get; }

	CellObject endCell { get; }

	float speed { get; }

	bool isBehaviourMove { get; }

	int score { get; }

	float accuracy { get; }

	PlayControlFlags controlFlags { get; }

	bool moveWithLinkReward { get; }

	bool endCellFirstVisit { get; }
}
