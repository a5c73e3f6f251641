/// <summary>
/// Login state of a connection: None until a profile reply logs it in.
/// </summary>
internal enum LoadState
{
	None = 0,
	LoggedIn = 1
}
