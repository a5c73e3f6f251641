using Pridavex.GarneMex.API.Model;

namespace Pridavex.GarneMex.API
{
	/// <summary>
	/// A list controller that loads its list in ranges and can step to the range before or after
	/// the one last loaded.
	/// </summary>
	public interface IRequestPageableListController : IRequestListController
	{
#region properties

		/// <summary>
		/// Gets the range of the list last loaded.
		/// </summary>
		Range Range
		{
			get;
		}

		/// <summary>
		/// Gets whether a range before the current one exists.
		/// </summary>
		bool HasPreviousRange
		{
			get;
		}

		/// <summary>
		/// Gets whether the server holds more items after the current range.
		/// </summary>
		bool HasNextRange
		{
			get;
		}

#endregion

#region methods

		/// <summary>
		/// Loads the range of the same length before the current one. Fails with
		/// StatusCode.NoPreviousRange when the current range starts at zero.
		/// </summary>
		void LoadPreviousRange();

		/// <summary>
		/// Loads the range of the same length after the current one. Fails with
		/// StatusCode.NoNextRange when the server reported no more items.
		/// </summary>
		void LoadNextRange();

#endregion
	}
}
