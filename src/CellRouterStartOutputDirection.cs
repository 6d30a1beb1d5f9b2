/// <summary>
/// Four directions in clockwise order from Up, valued 0 to 3.
/// </summary>
public enum CellRouterStartOutputDirection
{
	Up,
	Right,
	Down,
	Left
}
