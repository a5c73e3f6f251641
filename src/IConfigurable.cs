/// <summary>
/// A type that takes its settings from a JSON value through Configure.
/// </summary>
internal interface IConfigurable {
	void Configure(IJsonValue configuration);
}
