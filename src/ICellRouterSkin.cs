/*
 * Router skin that is updated with a rotation vector and an outgoing link vector.
 */
using UnityEngine;

public interface ICellRouterSkin
{
	void UpdateRotationVector(Vector2 rotationVector);

	void UpdateOutLinkVector(Vector2 outLinkVector);
}
