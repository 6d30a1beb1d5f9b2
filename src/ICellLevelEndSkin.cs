/// <summary>
/// Level end skin whose InitVisual takes a float skew rotation.
/// </summary>
public interface ICellLevelEndSkin
{
	void InitVisual(float skewRotation);
}
