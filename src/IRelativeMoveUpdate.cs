/// <summary>
/// Opt-in relative move update; the struct context is passed by ref, so edits reach the caller.
/// </summary>
public interface IRelativeMoveUpdate
{
	bool relativeMoveUpdateRequired { get; }

	void RelativeMoveUpdate(ref RelativeMoveUpdateContext relativeMoveContext);
}
