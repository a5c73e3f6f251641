using System;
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
