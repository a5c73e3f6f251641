/// <summary>
/// A type that writes itself as JSON to a given IJsonWriter.
/// </summary>
internal interface IJsonSerializable {
	void Serialize(IJsonWriter writer);
}
