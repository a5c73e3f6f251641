using Pridavex.GarneMex.API;

//
// INTERNAL - Flow
// 
internal sealed class DeviceRequestEventArgs : CollectionEventArgs
{
    private RequestBase _request;
    
    /// <summary>
    /// Error() returns this request itself. GetPridavexError gives null without a request, otherwise
    /// the request's own error.
    /// </summary>
    public DeviceRequestEventArgs(RequestBase request) : base(request)
    {
        SetRequest(request);
    }
    
    public RequestBase Error()
    {
        return _request;
    }
    
    private void SetRequest(RequestBase value)
    {
        _request = value;
    }
    
    public PridavexError GetPridavexError()
    {
        if(Error() == null)
        {
            return null;
        }
        return Error().GetError();
    }
}
