/// <summary>
/// The named lookup whose default is itself a JSON value. It is kept apart from IJsonValue so that
/// value[name, null] binds to IJsonValue's string-default overload: an indexer of the derived
/// interface that applies hides the base interface's ones.
/// </summary>
internal interface IJsonLookup {
	IJsonValue this[string name, IJsonValue defaultValue] { get; }
}
