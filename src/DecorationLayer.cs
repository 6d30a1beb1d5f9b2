/// <summary>
/// Three decoration layers; Normal is 0 and so is the default.
/// </summary>
public enum DecorationLayer
{
	Normal,
	Back,
	Front
}
