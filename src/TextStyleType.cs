/// <summary>
/// Three text styles; None is 0 and so is the default.
/// </summary>
public enum TextStyleType
{
	None,
	UpperCase,
	LowerCase
}
