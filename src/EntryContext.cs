/// <summary>
/// Where an entry was read.
/// </summary>
internal sealed class EntryContext
{
}
