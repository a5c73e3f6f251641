/*
 * Exposes one shared Sessions message receiver, created on the first GetInstance call and returned
 * on each later call, which always reports itself connected.
 */
#region Using directives

using System;
using Pridavex.GarneMex.API.Model;

#endregion

internal sealed class Sessions : Entity, IMessageReceiver
{
    private static Sessions _instance;

    Sessions()
        : base(StringTable.Get(-1558462114))
    {
    }

    static public IMessageReceiver GetInstance()
    {
        if (_instance == null)
            _instance = new Sessions();
        return _instance;
    }

    public bool IsConnected
    {
        get { return true; }
    }

    /// <summary>
    /// Both persistence hooks throw, so this entity must not be passed to save or load code.
    /// </summary>
    override internal void SaveTo(IJsonWriter writer)
    {
        throw new InvalidOperationException("UNEXPECTED");
    }

    override internal void LoadFrom(IJsonValue value)
    {
        throw new InvalidOperationException("UNEXPECTED");
    }
}
