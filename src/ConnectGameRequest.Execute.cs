/// <summary>
/// Connects to the game service unless a connection already exists.
/// </summary>
internal sealed partial class ConnectGameRequest : RequestBase
{
    public override void ExecuteRequest(IObservableSource source)
    {
        Log.WriteInfo(StringTable.Get(-1558459195) + GetLogName() + StringTable.Get(-1558474533));
        // An already connected connection ends the request with success at once, with no lock
        // taken and no event handlers attached.
        if (GetConnection().IsConnected())
        {
            SetState(RequestState.FinishedWithSuccess);
            return;
        }

        lock (GetConnection())
        {
            // This state is checked again under the connection lock, which Cancel also takes, so a
            // cancel that came first stops the connect.
            if (GetState() != RequestState.Cancelling && GetState() != RequestState.FinishedWithCancel)
            {
                SetState(RequestState.Executing);
                // The handlers are attached before Connect is called, so a result that Connect
                // raises at once still reaches them.
                GetConnection().Connected += OnConnected;
                GetConnection().ConnectionFailed += OnConnectionFailed;
                if (mGame != null)
                {
                    GetConnection().Connect(mGame, GetState());
                }
                else
                {
                    GetConnection().Connect(GetState());
                }
            }
        }
    }
}
