/// <summary>
/// Skin toggled by Activate and Deactivate, or set at once through SetActiveStateImmediately.
/// </summary>
public interface ICellBlinkMineSkin
{
	void Activate();

	void Deactivate();

	void SetActiveStateImmediately(bool isActive);
}
