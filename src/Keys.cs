/// <summary>
/// Key names shared by the stored game item list and the money records.
/// </summary>
internal static class Keys
{
	/// <summary>
	/// Money amount in hundredths of the currency unit.
	/// </summary>
	internal const string Value = "amount";

	/// <summary>
	/// Time the stored game item list was last written.
	/// </summary>
	internal const string LastUpdate = "last_update";

	/// <summary>
	/// Array of the stored game items.
	/// </summary>
	internal const string Items = "items";
}
