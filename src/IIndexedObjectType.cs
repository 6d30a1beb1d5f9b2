/// <summary>
/// Object with a read-only type name and a settable index number.
/// </summary>
public interface IIndexedObjectType
{
	string objectTypeName { get; }

	int objectIndexNumber { get; set; }
}
