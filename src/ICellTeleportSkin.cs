/// <summary>
/// Teleport skin driven by active and target flags, with an immediate variant that takes a sync
/// time.
/// </summary>
public interface ICellTeleportSkin
{
	void SetActive(bool isActive, bool isTarget);

	void ChangeIsTargetAfterTeleport(bool isTarget);

	void SetActiveImmediately(bool isActive, bool isTarget, float animSyncTime);
}
