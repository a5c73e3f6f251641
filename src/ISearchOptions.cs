/// <summary>
/// Extra search options a request writes into its own open body object.
/// </summary>
internal interface ISearchOptions
{
	void WriteTo(IJsonWriter writer);
}
