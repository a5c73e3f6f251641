using System;

/// <summary>
/// Holds the user metadata value of a game (an option value such as GameOptions or login data)
/// for the game descriptor, and owns it until it is released: Dispose disposes a value it still
/// owns.
/// </summary>
internal sealed class GameIcon : IDisposable
{
	private object value;
	private bool owned;

	internal GameIcon(object value)
	{
		this.value = value;
		this.owned = true;
	}

	/// <summary>
	/// An icon without a value, for games configured without user metadata.
	/// </summary>
	internal static GameIcon CreateDefault()
	{
		return new GameIcon(null);
	}

	/// <summary>
	/// Gets the value; the icon keeps owning it.
	/// </summary>
	internal object GetValue()
	{
		return this.value;
	}

	/// <summary>
	/// Hands the value out: from now on the caller owns it and Dispose leaves it alone.
	/// </summary>
	internal object ReleaseValue()
	{
		this.owned = false;
		return this.value;
	}

	public void Dispose()
	{
		IDisposable disposable = this.value as IDisposable;
		if (this.owned && disposable != null)
		{
			disposable.Dispose();
		}
		this.value = null;
		this.owned = false;
	}
}
