/// <summary>
/// Callback taking the sender, the request and its result as an untyped object.
/// </summary>
internal delegate void ResultCallback(object sender, RequestBase request, object result);
