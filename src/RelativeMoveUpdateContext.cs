/*
 * Mutable struct of position, scale and rotation, passed by ref to RelativeMoveUpdate.
 */
using UnityEngine;

public struct RelativeMoveUpdateContext
{
	public Vector2 relativeMovePosition;

	public Vector2 relativeMoveScale;

	public float relativeMoveRotation;
}
