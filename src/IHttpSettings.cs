/// <summary>
/// Adds host and SSL settings, each read and written through a pair of overloads.
/// </summary>
internal interface IHttpSettings: IHttpConfiguration {
	string Host();
	void Host(string host);
	bool UseSsl();
	void UseSsl(bool useSsl);
}
