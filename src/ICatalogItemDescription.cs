/// <summary>
/// Catalog item description that exposes only a read-only displayName string.
/// </summary>
public interface ICatalogItemDescription
{
	string displayName { get; }
}
