/// <summary>
/// Request lifecycle states with fixed values 0 to 5; the last three are finished states.
/// </summary>
internal enum RequestState
{
	Waiting = 0,
	Executing = 1,
	Cancelling = 2,
	FinishedWithSuccess = 3,
	FinishedWithFailure = 4,
	FinishedWithCancel = 5
}
