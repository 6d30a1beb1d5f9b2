/// <summary>
/// Two gizmo shapes: Sphere is 0 and the default, and Box is 1.
/// </summary>
public enum HeatmapGizmoType
{
	Sphere,
	Box
}
