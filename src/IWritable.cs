/// <summary>
/// A type that writes itself to an IJsonWriter; IValueWriter.WriteValue accepts it.
/// </summary>
internal interface IWritable {
	void WriteTo(IJsonWriter writer);
}
