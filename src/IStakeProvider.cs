using Pridavex.GarneMex.API.Model;

namespace Pridavex.GarneMex.API
{
	/// <summary>
	/// Hands out the stakes a challenge can be played for, in the game's currency.
	/// </summary>
	public interface IStakeProvider
	{
		/// <summary>
		/// Gets the predefined stakes.
		/// </summary>
		Money[] Stakes
		{
			get;
		}

		/// <summary>
		/// Gets the currency of the stakes.
		/// </summary>
		string Currency
		{
			get;
		}

		/// <summary>
		/// Creates a stake of the given value in Currency.
		/// </summary>
		Money CreateStake(double value);
	}
}
