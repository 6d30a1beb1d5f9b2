/// <summary>
/// Three raycast filter modes; ReceiveNone is 0 and so is the default.
/// </summary>
public enum RaycastFilterMode
{
	ReceiveNone,
	ReceiveAll,
	OnlyChildrenReceive
}
