/// <summary>
/// Selects whether a collection covers friends only or everyone globally.
/// </summary>
public enum GK_CollectionType
{
	FRIENDS,
	GLOBAL
};
