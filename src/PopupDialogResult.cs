/// <summary>
/// Dialog results with None at 0, so an unset result reads as None.
/// </summary>
public enum PopupDialogResult
{
	None,
	Ok,
	Yes,
	No
}
