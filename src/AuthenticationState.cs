/// <summary>
/// Authentication states; none has an explicit value, so they take 0 to 6 in order.
/// </summary>
internal enum AuthenticationState
{
	Initialized,
	Started,
	Authenticating,
	Authenticated,
	Success,
	Failed,
	Cancelled
}
