/// <summary>
/// Three booster kinds, numbered 0 to 2 in declaration order.
/// </summary>
public enum BoosterType
{
	Shield,
	MirrorProof,
	TimeAnomaly
}
