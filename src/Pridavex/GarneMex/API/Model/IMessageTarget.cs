namespace Pridavex.GarneMex.API.Model
{
	/// <summary>
	/// This interface gives the possibility to push an activity to a social provider e.g. Facebook or Twitter.
	/// </summary>
	public interface IMessageTarget
	{
		/// <summary>
		/// Gets the unique id of the target.
		/// </summary>
		string ID
		{
			// A target without a usable ID matches StatusCode.MessageTargetIdentifierInvalid.
			get;
		}
		
		/// <summary>
		/// Gets the provider type name.
		/// </summary>
		string Name
		{
			get;
		}
	}
}
