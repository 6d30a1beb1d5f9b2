/// <summary>
/// Three time value sizes; Standard is 0 and so is the default.
/// </summary>
public enum TimeValueType
{
	Standard,
	Small,
	Big
}
