/*
 * A single lazily created IMessageReceiver Entity whose IsConnected is always true and whose JSON
 * save and load always throw InvalidOperationException; it differs from the global receiver only
 * in its StringTable ID.
 */
#pragma warning disable 1591

internal sealed class SessionMessageReceiver : global::Pridavex.GarneMex.API.Model.Entity, global::Pridavex.GarneMex.API.Model.IMessageReceiver
{
	private static global::SessionMessageReceiver instance;
	
	private SessionMessageReceiver() : base(global::StringTable.Get(-1558470902))
	{

	}
	
	public static global::Pridavex.GarneMex.API.Model.IMessageReceiver GetInstance()
	{
		// Created on the first call and reused afterwards; the private constructor makes this the
		// only source.
		if (global::SessionMessageReceiver.instance == null)
		{

			global::SessionMessageReceiver.instance = new global::SessionMessageReceiver();

		}
		return global::SessionMessageReceiver.instance;

	}
	
	public bool IsConnected
	{
		get
		{
			return true;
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
