/*
 * Bit flags that combine with OR; TurboSpeed with MirrorControl gives 0x5, and None means no bits
 * are set.
 */
using System;

[Flags]
public enum PlayControlFlags
{
	None = 0x0,
	TurboSpeed = 0x1,
	SlowDown = 0x2,
	MirrorControl = 0x4
}
