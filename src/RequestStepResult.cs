/// <summary>
/// Outcome of one request step, with fixed values 0 to 2: finish with success, finish with failure,
/// or continue.
/// </summary>
internal enum RequestStepResult
{
	FinishWithSuccess = 0,
	FinishWithFailure = 1,
	Continue = 2,
}
