/// <summary>
/// A type that restores its state from a JSON value read from persistent storage.
/// </summary>
internal interface IPersistentState {
	void UpdateFromPersistentStorage(IJsonValue value);
}
