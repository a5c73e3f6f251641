/// <summary>
/// Holds a user session, with getter and setter overloads plus Attach and Detach.
/// </summary>
internal interface IStateHolder {
	IUserSession Session();
	void Session(IUserSession session);
	void Attach(IUserSession session);
	void Detach();
}
