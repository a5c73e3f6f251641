using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;
using Pridavex.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the stand-in server on a free loopback port and points the library at it, with a fresh
/// folder for the stored state.
/// </summary>
public sealed class StandIn : IDisposable
{
	public const string GameId = "example-game";
	public const string Secret = "example-secret";

	public StandIn()
	{
		Server = new StandInServer(FreePort(), Path.Combine(AppContext.BaseDirectory, "game.json"));
		Server.Start();
		Environment.SetEnvironmentVariable("PRIDAVEX_SERVER_URL", Server.BaseUrl);
		Storage = Path.Combine(Path.GetTempPath(), "pridavex-tests-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("PRIDAVEX_STORAGE_PATH", Storage);
	}

	public StandInServer Server { get; }
	public string Storage { get; }

	public static int FreePort()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	public static PridavexClient Client(string gameId = GameId, string secret = Secret)
	{
		return new PridavexClient(new Version(1, 0), gameId, secret, "USD");
	}

	/// <summary>Starts the session job and waits for its outcome; the licence is answered by accept.</summary>
	public static ISessionController Authenticate(PridavexClient client, bool? accept)
	{
		if (accept.HasValue)
		{
			client.LicenseRequiresAcceptance += (sender, e) => { if (accept.Value) e.Guard.Accept(); else e.Guard.Reject(); };
		}
		ISessionController controller = client.CreateSessionController();
		ManualResetEventSlim done = new ManualResetEventSlim();
		controller.SessionLoaded += (sender, e) => done.Set();
		controller.RequestFailed += (sender, e) => done.Set();
		controller.LoadSession();
		Assert.True(done.Wait(TimeSpan.FromSeconds(20)), "the session job did not end");
		return controller;
	}

	/// <summary>Starts a job and waits until it raises its own event (hooked through onSuccess) or fails; returns the controller's error.</summary>
	public static PridavexError Run(IRequestController controller, Action<Action> onSuccess, Action start)
	{
		ManualResetEventSlim done = new ManualResetEventSlim();
		onSuccess(done.Set);
		controller.RequestFailed += (sender, e) => done.Set();
		start();
		Assert.True(done.Wait(TimeSpan.FromSeconds(20)), "the job did not end");
		return controller.Error;
	}

	/// <summary>Loads a URL as a game does (HttpRequest.Get) and waits for its outcome, which must be the one expected.</summary>
	public static HttpRequestEventArgs Download(HttpRequest request, bool succeeds)
	{
		HttpRequestEventArgs loaded = null, failed = null;
		ManualResetEventSlim done = new ManualResetEventSlim();
		request.Loaded += (sender, e) => { loaded = e; done.Set(); };
		request.Failed += (sender, e) => { failed = e; done.Set(); };
		request.Get();
		Assert.True(done.Wait(TimeSpan.FromSeconds(20)), "the download did not end");
		Assert.Equal(succeeds, loaded != null);
		return loaded ?? failed;
	}

	/// <summary>The innermost error: the registration wraps the failure of its element.</summary>
	public static PridavexError Cause(PridavexError error)
	{
		while (error.InnerError != null)
		{
			error = error.InnerError;
		}
		return error;
	}

	public void Dispose()
	{
		Server.Dispose();
		Environment.SetEnvironmentVariable("PRIDAVEX_SERVER_URL", null);
		if (Directory.Exists(Storage))
		{
			Directory.Delete(Storage, true);
		}
	}
}
