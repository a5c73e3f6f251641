using Pridavex.GarneMex.API;

//
// INTERNAL - Flow
// 
internal sealed class DeviceRequestEventArgs : CollectionEventArgs
{
    private RequestBase _request;
    
    /// <summary>
    /// GetChangedRequest() returns this request itself. GetPridavexError gives null without a request, otherwise
    /// the request's own error.
    /// </summary>
    public DeviceRequestEventArgs(RequestBase request) : base(request)
    {
        SetRequest(request);
    }
    
    public RequestBase GetChangedRequest()
    {
        return _request;
    }
    
    private void SetRequest(RequestBase value)
    {
        _request = value;
    }
    
    public PridavexError GetPridavexError()
    {
        if(GetChangedRequest() == null)
        {
            return null;
        }
        return GetChangedRequest().GetError();
    }
}
