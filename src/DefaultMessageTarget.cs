/*
 * A lazily created single Entity that serves as an IMessageTarget, naming itself by its entity ID
 * and refusing JSON saving and loading.
 */
#pragma warning disable 1591

internal sealed class DefaultMessageTarget : global::Pridavex.GarneMex.API.Model.Entity, global::Pridavex.GarneMex.API.Model.IMessageTarget
{
	private static global::DefaultMessageTarget instance;
	
	private DefaultMessageTarget() : base(global::StringTable.Get(-1558465823))
	{

	}
	
	public static global::Pridavex.GarneMex.API.Model.IMessageTarget GetInstance()
	{
		// Built on the first call; later calls return that same object, and the private
		// constructor leaves this as the only way to get one.
		if (global::DefaultMessageTarget.instance == null)
		{

			global::DefaultMessageTarget.instance = new global::DefaultMessageTarget();

		}
		return global::DefaultMessageTarget.instance;

	}
	
	public string Name
	{
		get
		{

			return base.ID;

		}
	}
	
	internal override void SaveTo(global::IJsonWriter writer)
	{
		throw new global::System.InvalidOperationException(global::StringTable.Get(-1558449802));
	}

	internal override void LoadFrom(global::IJsonValue value)
	{
		throw new global::System.InvalidOperationException(global::StringTable.Get(-1558449802));
	}
	

}
#pragma warning restore 1591
