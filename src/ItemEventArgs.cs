using System;

/// <summary>
/// The queue has work: a task was added.
/// </summary>
internal sealed class ItemEventArgs : EventArgs
{
}
