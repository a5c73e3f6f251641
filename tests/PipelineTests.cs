using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;
using Xunit;

/// <summary>
/// The request pipeline against the stand-in: the queue, the signed HTTP request, the reply envelope
/// and the mapping of failures to PridavexError (seen through the registration that every job starts with).
/// </summary>
public class PipelineTests
{
	private static PridavexError RegistrationError(PridavexClient client)
	{
		ISessionController controller = StandIn.Authenticate(client, true);
		Assert.Equal(SessionStatus.Expired, client.Session.Status);
		Assert.Equal(StatusCode.AuthenticationError, controller.Error.Status);
		Assert.Equal(ErrorCode.RegistrationFailed, controller.Error.ErrorCode);
		return StandIn.Cause(controller.Error);
	}

	[Fact]
	public void ServerErrorStatusBecomesMatchingError()
	{
		using (StandIn standIn = new StandIn())
		using (PridavexClient client = StandIn.Client("no-such-game"))
		{
			Assert.Equal(StatusCode.NotFound, RegistrationError(client).Status);
		}
	}

	[Fact]
	public void WrongSecretIsRefused()
	{
		using (StandIn standIn = new StandIn())
		using (PridavexClient client = StandIn.Client(StandIn.GameId, "wrong-secret"))
		{
			Assert.Equal(StatusCode.AuthenticationError, RegistrationError(client).Status);
		}
	}

	/// <summary>
	/// A reply that is no JSON (a page put in the server's place) fails the connection once, with
	/// the reply's status. The second attempt's reply is dispatched after the first one's is done.
	/// </summary>
	[Fact]
	public void ReplyThatIsNoJsonFailsTheConnectionOnce()
	{
		using (StandIn standIn = new StandIn())
		{
			string games = Pridavex.StandIn.StandInServer.Token(-1558461868);
			standIn.Server.Serve(StandIn.GameId, games + StandIn.GameId + "/device", Encoding.UTF8.GetBytes("<html>sign in to the network first</html>"), "text/html");
			Environment.SetEnvironmentVariable("PRIDAVEX_SERVER_URL", standIn.Server.BaseUrl + games + StandIn.GameId + "/file/");
			using (PridavexClient client = StandIn.Client())
			{
				List<HttpStatusCode> failures = new List<HttpStatusCode>();
				client.GameConnection.DataFailed += (sender, e) => { lock (failures) failures.Add(e.GetHttpStatus()); };
				Assert.NotNull(StandIn.Authenticate(client, true).Error);
				Assert.NotNull(StandIn.Authenticate(client, null).Error);
				// The client's own DataFailed handler, which ends the sign-in, runs before this one.
				System.Threading.SpinWait.SpinUntil(() => { lock (failures) return failures.Count >= 2; }, 5000);
				lock (failures)
				{
					Assert.Equal(new[] { HttpStatusCode.OK, HttpStatusCode.OK }, failures);
				}
			}
		}
	}

	[Fact]
	public void UnreachableServerEndsInConnectionError()
	{
		using (StandIn standIn = new StandIn())
		{
			Environment.SetEnvironmentVariable("PRIDAVEX_SERVER_URL", "http://127.0.0.1:" + StandIn.FreePort() + "/");
			using (PridavexClient client = StandIn.Client())
			{
				PridavexError error = RegistrationError(client);
				Assert.Equal(StatusCode.InvalidServerConnection, error.Status);
				Assert.Equal(ErrorCode.ClientInternalError, error.ErrorCode);
			}
		}
	}
}
