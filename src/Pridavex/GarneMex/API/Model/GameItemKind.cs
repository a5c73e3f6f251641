namespace Pridavex.GarneMex.API.Model
{
	/// <summary>
	/// The GameItemKind enumeration type defines the different kind of game item, i.e. any virtual product.
	/// </summary>
	public enum GameItemKind
	{
		/// <summary>
		/// Nonconsumable type, i.e. it can only be bought once, and cannot be removed.
		/// A nonconsumable can be a normal game item, or a collection of game item and a game item.
		/// </summary>
		Nonconsumable,

		/// <summary>
		/// Consumable type: it can be bought a limited number of time or a unlimited number of time (in the latter case, each purchase generates more money for the user).
		/// </summary>
		ConsumableCoinPack
	}
}
