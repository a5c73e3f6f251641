// A short game-side use of the library: configure the game, start the client, answer the licence
// prompt at the console, authenticate the session, print what the server assigned, then submit a score
// and print the previous best that the server answers.
using System;
using System.Threading;
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;

public static class Program
{
	public static int Main()
	{
		ConfigurationBuilder configuration = new ConfigurationBuilder()
			.SetGame("Example Game", new Version(1, 0), "example-game", "example-secret", "USD");
		using (PridavexClient client = new PridavexClient(configuration))
		{
			// Attached before any request starts, since the first controller request puts device
			// registration and authentication, including this licence prompt, ahead of itself;
			// only an answer starting with "y" (in any case) accepts.
			client.LicenseRequiresAcceptance += (sender, e) =>
			{
				Console.Write("Accept the licence at " + e.Guard.URL + " ? [y/n] ");
				string answer = Console.ReadLine();
				if (answer != null && answer.Trim().StartsWith("y", StringComparison.OrdinalIgnoreCase))
				{
					e.Guard.Accept();
				}
				else
				{
					e.Guard.Reject();
				}
			};
			// The client can already hold an authenticated session before any request runs.
			if (client.Session.Status == SessionStatus.Authenticated)
			{
				Console.WriteLine("Restored the stored session.");
			}

			ISessionController session = client.CreateSessionController();
			// One event serves both waits: the success and failure handlers both set it, so Wait
			// returns either way and Error tells which.
			ManualResetEventSlim done = new ManualResetEventSlim();
			session.SessionLoaded += (sender, e) => done.Set();
			session.RequestFailed += (sender, e) => done.Set();
			session.LoadSession();
			done.Wait();

			if (session.Error != null)
			{
				Console.WriteLine("Session failed: " + session.Error);
				return 1;
			}
			Console.WriteLine("Session " + client.Session.Status + " as user " + client.Session.User.ID + " (" + client.Session.User.Login + ")");
			Console.WriteLine("Device " + client.Session.Device.ID + " (" + client.Session.Device.Name + ")");

			IScoreController scores = client.CreateScoreController();
			// Without the reset, the event is still set from the session wait and the next Wait
			// would return at once.
			done.Reset();
			scores.ScoreSubmitted += (sender, e) => done.Set();
			scores.RequestFailed += (sender, e) => done.Set();
			// Random.Next excludes its upper bound, so the result is 100 to 999.
			scores.Submit(scores.CreateScore(new Random().Next(100, 1000), 0, 0, 0));
			done.Wait();
			if (scores.Error != null)
			{
				Console.WriteLine("Score failed: " + scores.Error);
				return 1;
			}
			Console.WriteLine("Submitted score " + scores.Score.Result + "; previous best " + scores.PreviousScore.Result);
			return 0;
		}
	}
}
