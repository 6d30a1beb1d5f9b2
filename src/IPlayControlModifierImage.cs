/*
 * Play control modifier that exposes a read-only Sprite image.
 */
using UnityEngine;

public interface IPlayControlModifierImage
{
	Sprite image { get; }
}
