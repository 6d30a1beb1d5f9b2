/// <summary>
/// Has the same toggles as the blink mine skin, plus a BounceBackMove hook.
/// </summary>
public interface ICellBounceBackSkin
{
	void Activate();

	void Deactivate();

	void SetActiveStateImmediately(bool isActive);

	void BounceBackMove();
}
