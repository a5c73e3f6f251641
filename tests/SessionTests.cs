/*
 * Exercises session loading through the StandIn helpers: a licence prompt answered by accepting or
 * rejecting, a second client restoring the session stored by a first one, DeviceCreated counted
 * across two clients, and a disposed client. Each test opens a StandIn before making any client,
 * and clients made inside the same StandIn share its storage folder, so later clients find the
 * state earlier ones stored.
 */
using System;
using System.Threading;
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;
using Xunit;

public class SessionTests
{
	[Fact]
	public void SessionAuthenticatedThroughLicencePrompt()
	{
		using (StandIn standIn = new StandIn())
		using (PridavexClient client = StandIn.Client())
		{
			ISessionController controller = StandIn.Authenticate(client, true);
			Assert.Null(controller.Error);
			Assert.Equal(SessionStatus.Authenticated, client.Session.Status);
			Assert.True(client.Session.IsLicenseAccepted);
			Assert.StartsWith("user-", client.Session.User.ID);
			Assert.StartsWith("device-", client.Session.Device.ID);
		}
	}

	[Fact]
	public void RejectedLicenceExpiresTheSession()
	{
		using (StandIn standIn = new StandIn())
		using (PridavexClient client = StandIn.Client())
		{
			ISessionController controller = StandIn.Authenticate(client, false);
			Assert.Equal(SessionStatus.Expired, client.Session.Status);
			Assert.False(client.Session.IsLicenseAccepted);
			Assert.Equal(ErrorCode.RegistrationFailed, controller.Error.ErrorCode);
			// Cause follows InnerError down to the innermost error, which carries the cancelled
			// licence, while the outer error only reports RegistrationFailed.
			Assert.Equal(StatusCode.IntentionTermsAndConditionsCancelled, StandIn.Cause(controller.Error).Status);
		}
	}

	[Fact]
	public void SecondClientRestoresStoredSession()
	{
		using (StandIn standIn = new StandIn())
		{
			string userId;
			using (PridavexClient first = StandIn.Client())
			{
				StandIn.Authenticate(first, true);
				userId = first.Session.User.ID;
			}
			// The first client is disposed before this one starts and the storage folder is
			// unchanged, so this client begins with the stored, already authenticated session.
			using (PridavexClient second = StandIn.Client())
			{
				Assert.Equal(SessionStatus.Authenticated, second.Session.Status);
				Assert.True(second.Session.IsLicenseAccepted);
				bool prompted = false;
				second.LicenseRequiresAcceptance += (sender, e) => prompted = true;
				// Null hooks no licence answer; the prompted flag shows the prompt is never raised
				// for a restored session.
				ISessionController controller = StandIn.Authenticate(second, null);
				Assert.Null(controller.Error);
				Assert.False(prompted);
				Assert.Equal(userId, second.Session.User.ID);
			}
		}
	}

	[Fact]
	public void DeviceCreatedOnlyOnTheStartThatCreatesTheDevice()
	{
		using (StandIn standIn = new StandIn())
		{
			int created = 0;
			ManualResetEventSlim seen = new ManualResetEventSlim();
			using (PridavexClient first = StandIn.Client())
			{
				first.DeviceCreated += (sender, e) => { Interlocked.Increment(ref created); seen.Set(); };
				Assert.Null(StandIn.Authenticate(first, true).Error);
				// The wait is needed because DeviceCreated may arrive after the session job ends;
				// disposing the first client earlier could leave the count at zero.
				Assert.True(seen.Wait(TimeSpan.FromSeconds(20)), "DeviceCreated did not come");
			}
			using (PridavexClient second = StandIn.Client())
			{
				second.DeviceCreated += (sender, e) => Interlocked.Increment(ref created);
				Assert.Null(StandIn.Authenticate(second, null).Error);
			}
			Assert.Equal(1, created);
		}
	}

	[Fact]
	public void DisposedClientRefusesCalls()
	{
		using (StandIn standIn = new StandIn())
		{
			PridavexClient client = StandIn.Client();
			client.Dispose();
			Assert.True(client.IsDisposed);
			Assert.Throws<ObjectDisposedException>(() => client.CreateSessionController());
		}
	}
}
