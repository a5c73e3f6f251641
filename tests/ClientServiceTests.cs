/*
 * Checks the client's services: status, the log, HTTP downloads, device fetch and update, event
 * dispatch, unexpected exceptions raised by handlers, service lookup, and clearing stored data.
 * Each test runs a StandIn server and a client for the test game. The asynchronous device calls
 * are waited on through a reset event set by their handlers, up to Wait. LogCapture catches the
 * library's trace output, and RecordingDispatcher notes every kind of event the client raises.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading;
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;
using Xunit;

public class ClientServiceTests
{
	/// <summary>
	/// Upper limit for each wait on an asynchronous result before the test fails with its message.
	/// </summary>
	private static readonly TimeSpan Wait = TimeSpan.FromSeconds(20);

	[Fact]
	public void StatusReportsNetworkAndSession()
	{
		using (StandIn standIn = new StandIn())
		using (PridavexClient client = StandIn.Client())
		{
			Assert.Equal(NetworkInterface.GetIsNetworkAvailable(), client.Status.IsNetworkAvailable);
			Assert.False(client.Status.IsSessionAuthenticated);
			StandIn.Authenticate(client, true);
			Assert.True(client.Status.IsSessionAuthenticated);
			Assert.True(client.Status.IsLicenseAccepted);
			Assert.Equal(SessionStatus.Authenticated, client.Status.Status);
		}
	}

	[Fact]
	public void LogProviderWritesUnderItsCategory()
	{
		using (StandIn standIn = new StandIn())
		using (PridavexClient client = StandIn.Client())
		using (LogCapture log = new LogCapture())
		{
			// The log provider is looked up with the category name, and every line it writes is
			// prefixed with that category and a colon.
			ILogProvider provider = (ILogProvider)client.GetService(typeof(ILogProvider), "game-log");
			provider.WriteLine("level 3 started");
			provider.WriteLine(new InvalidOperationException("no lives left"));
			Assert.Contains("game-log: level 3 started", log.Text);
			Assert.Matches("game-log: .*InvalidOperationException.*no lives left", log.Text);
		}
	}

	[Fact]
	public void RepliesThatReachTheirRequestAreNotLoggedUnhandled()
	{
		using (StandIn standIn = new StandIn())
		using (PridavexClient client = StandIn.Client())
		using (LogCapture log = new LogCapture())
		{
			StandIn.Authenticate(client, true);
			// Signing in produces a 200 reply; none may be logged as unhandled, since each reply
			// reaches the request that made it.
			Assert.Contains("reply 200", log.Text);
			Assert.DoesNotContain("reply unhandled", log.Text);
		}
	}

	[Fact]
	public void ServedFilesDownloadAsTextAndBytes()
	{
		using (StandIn standIn = new StandIn())
		using (PridavexClient client = StandIn.Client())
		{
			byte[] picture = new byte[] { 0xFF, 0xD8, 0x00, 0x7F, 0x80 };
			// Serve publishes the bytes under the game with the given content type and returns
			// their URL. The text is UTF-8 with non-ASCII letters and must decode back to the same
			// string.
			string textUrl = standIn.Server.Serve(StandIn.GameId, "notes.txt", Encoding.UTF8.GetBytes("grüße"), "text/plain; charset=utf-8");
			string binaryUrl = standIn.Server.Serve(StandIn.GameId, "picture.jpg", picture, "image/jpeg");
			IHttpProvider provider = (IHttpProvider)client.GetService(typeof(IHttpProvider));

			HttpRequestEventArgs text = StandIn.Download(provider.CreateStringRequest(textUrl), true);
			Assert.Equal("grüße", text.StringData);
			Assert.Equal(HttpStatusCode.OK, text.StatusCode);

			HttpRequestEventArgs binary = StandIn.Download(provider.CreateBinaryRequest(binaryUrl), true);
			// The binary data must come back byte for byte.
			Assert.Equal(picture, binary.BinaryData);
		}
	}

	[Fact]
	public void DownloadFailsWithItsStatus()
	{
		using (StandIn standIn = new StandIn())
		using (PridavexClient client = StandIn.Client())
		{
			IHttpProvider provider = (IHttpProvider)client.GetService(typeof(IHttpProvider));
			// The trailing 410 makes the server answer this file with that status.
			string goneUrl = standIn.Server.Serve(StandIn.GameId, "gone.txt", Encoding.UTF8.GetBytes("withdrawn"), "text/plain", 410);

			// The last argument of Download is true where a test expects success and false where
			// it expects a failing status, as here.
			HttpRequestEventArgs missing = StandIn.Download(provider.CreateStringRequest(goneUrl.Replace("gone.txt", "missing.txt")), false);
			Assert.Equal(HttpStatusCode.NotFound, missing.StatusCode);

			HttpRequestEventArgs gone = StandIn.Download(provider.CreateStringRequest(goneUrl), false);
			Assert.Equal(HttpStatusCode.Gone, gone.StatusCode);
			Assert.False(string.IsNullOrEmpty(gone.StatusDescription));
		}
	}

	[Fact]
	public void DeviceRecordFetchedAndUpdatedMatchesServer()
	{
		using (StandIn standIn = new StandIn())
		using (PridavexClient client = StandIn.Client())
		{
			StandIn.Authenticate(client, true);
			// Each lookup of IRequestTracker returns a new device controller; this one and the
			// reader below are separate.
			DeviceRequestController tracker = (DeviceRequestController)client.GetService(typeof(IRequestTracker));
			Device session = client.Session.Device;

			Fetch(tracker);
			Assert.Equal(session.ID, tracker.Device.ID);
			Assert.Equal(session.Name, tracker.Device.Name);
			Assert.Equal(DeviceState.Verified, tracker.Device.GetState());

			// The copy keeps the device's unique ID, model and system name, but changes the name
			// and sets system version 9.1.
			Device renamed = new Device(session.GetUniqueId(), "renamed phone", session.Model, session.SystemName, new Version(9, 1), false);
			AutoResetEvent updated = new AutoResetEvent(false);
			tracker.AddDeviceUpdatedHandler((sender, e) => updated.Set());
			tracker.UpdateDevice(renamed);
			Assert.True(updated.WaitOne(Wait), "the update did not end");
			Assert.Null(tracker.Error);
			// A finished update also renames the session's own device.
			Assert.Equal("renamed phone", client.Session.Device.Name);

			// A new controller reads the record back from the server.
			DeviceRequestController reader = (DeviceRequestController)client.GetService(typeof(IRequestTracker));
			Fetch(reader);
			Assert.Equal("renamed phone", reader.Device.Name);
			Assert.Equal(new Version(9, 1), reader.Device.SystemVersion);
		}
	}

	[Fact]
	public void FreedDeviceResetsTheSession()
	{
		using (StandIn standIn = new StandIn())
		using (PridavexClient client = StandIn.Client())
		{
			StandIn.Authenticate(client, true);
			string userId = client.Session.User.ID;
			DeviceRequestController tracker = (DeviceRequestController)client.GetService(typeof(IRequestTracker));
			// The server frees the device behind the client's back; the next fetch finds it freed.
			Assert.True(standIn.Server.FreeDevice(StandIn.GameId, client.Session.Device.GetUniqueId()));

			Fetch(tracker);
			Assert.Equal(DeviceState.Freed, tracker.Device.GetState());
			// A freed device resets the session: no device ID, a different user, and Expired
			// status.
			Assert.Null(client.Session.Device.ID);
			Assert.NotEqual(userId, client.Session.User.ID);
			Assert.Equal(SessionStatus.Expired, client.Session.Status);
		}
	}

	[Fact]
	public void EventsArriveThroughUpdatedDispatcher()
	{
		using (StandIn standIn = new StandIn())
		using (PridavexClient client = StandIn.Client())
		{
			RecordingDispatcher dispatcher = new RecordingDispatcher();
			// The dispatcher is replaced before sign-in, so every event of the sign-in passes
			// through it and is recorded.
			client.UpdateDispatcher(dispatcher);
			IRequestController created = null;
			client.ControllerCreated += (sender, e) => created = e.Controller;
			int busy = 0;
			// Counts only the changes that turn processing on.
			client.ProcessingChanged += (sender, e) => { if (client.IsProcessing) busy++; };

			ISessionController controller = StandIn.Authenticate(client, true);
			Assert.Same(controller, created);
			Assert.True(busy > 0);
			// The sign-in must have raised the controller-created event, a plain EventArgs event
			// and the license event through the dispatcher.
			Assert.Contains(typeof(RequestControllerEventArgs<IRequestController>), dispatcher.Raised);
			Assert.Contains(typeof(EventArgs), dispatcher.Raised);
			Assert.Contains(typeof(LicenseGuardEventArgs), dispatcher.Raised);
		}
	}

	[Fact]
	public void ThrowingHandlerIsReportedWithItsController()
	{
		using (StandIn standIn = new StandIn())
		using (PridavexClient client = StandIn.Client())
		{
			StandIn.Authenticate(client, true);
			UnexpectedExceptionEventArgs reported = null;
			ManualResetEventSlim done = new ManualResetEventSlim();
			client.UnexpectedExceptionUnhandled += (sender, e) => { reported = e; done.Set(); };
			DeviceRequestController tracker = (DeviceRequestController)client.GetService(typeof(IRequestTracker));
			// An exception thrown by a handler is not lost: the client reports it through
			// UnexpectedExceptionUnhandled, together with the controller that raised the event.
			tracker.AddDeviceFetchedHandler((sender, e) => { throw new InvalidOperationException("handler broke"); });
			tracker.FetchDevice();
			Assert.True(done.Wait(Wait), "no unexpected exception was reported");
			Assert.Same(tracker, reported.Controller);
			Assert.Equal("handler broke", reported.Exception.Message);
		}
	}

	[Fact]
	public void ServicesByTypeAndUnknownType()
	{
		using (StandIn standIn = new StandIn())
		{
			// No using here, because the test closes the client itself and then checks it.
			PridavexClient client = StandIn.Client();
			Assert.IsType<SessionController>(client.GetService<ISessionController>());
			// The session object is what the client hands out for IHttpProvider.
			Assert.Same(client.Session, client.GetService(typeof(IHttpProvider)));
			Assert.Null(client.GetService(typeof(string)));
			// An unknown payment method name and a null type both throw ArgumentNullException,
			// while an unknown type yields null.
			Assert.Throws<ArgumentNullException>(() => client.GetService<IPaymentProviderController>("not a payment method"));
			Assert.Throws<ArgumentNullException>(() => client.GetService(null));

			// After Close the controllers are refused; the session is still handed out.
			client.Close();
			Assert.True(client.IsDisposed);
			Assert.Throws<ObjectDisposedException>(() => client.GetService(typeof(IRequestTracker)));
			Assert.Same(client.Session, client.GetService(typeof(IHttpProvider)));
		}
	}

	[Fact]
	public void EachClearCallEmptiesOnlyItsOwnArea()
	{
		using (StandIn standIn = new StandIn())
		{
			// The stored file of each area, by the store's own names.
			string[] session = { StringTable.Get(-1558457715), StringTable.Get(-1558457715) + ".credentials" };
			string achievements = StringTable.Get(-1558457354), gameItems = StringTable.Get(-1558458367), payments = StringTable.Get(-1558458273);
			string news = StringTable.Get(-1558458185), failedScores = StringTable.Get(-1558458150);
			string[] all = { session[0], session[1], achievements, gameItems, payments, news, failedScores };
			// Pairs each clear call with the files it alone must delete; the session clear removes
			// two files.
			var cases = new (Action<ConfigurationBuilder> Clear, string[] Files)[]
			{
				(b => b.ClearSessionPersistentStorage(), session),
				(b => b.ClearAchievementsStorage(), new[] { achievements }),
				(b => b.ClearGameItemsStorage(), new[] { gameItems }),
				(b => b.ClearPaymentsStorage(), new[] { payments }),
				(b => b.ClearNewsStorage(), new[] { news }),
				(b => b.ClearFailedScores(), new[] { failedScores }),
			};
			foreach (var c in cases)
			{
				// Each round writes all seven files again with a fresh client, so every case
				// starts from full storage.
				using (PridavexClient client = StandIn.Client())
				{
					GameDescriptor game = client.Session.GetGame();
					EncryptedFileStore.SaveSession(client.Session);
					EncryptedFileStore.SaveCredentials(client.Session);
					EncryptedFileStore.SaveAchievements(client.AchievementList, game);
					EncryptedFileStore.SaveGameItems(client.GameItemList, game);
					EncryptedFileStore.SavePayments(client.PaymentList, game);
					EncryptedFileStore.SaveRecord(new NewsFeedList(), game);
					EncryptedFileStore.SaveCountedRecord(client.ScoreList, game);
				}
				// A new ConfigurationBuilder for the test game runs the one clear call of this
				// case.
				c.Clear(new ConfigurationBuilder((string)null, new Version(1, 0), StandIn.GameId, StandIn.Secret, "USD"));
				foreach (string file in all)
				{
					bool kept = File.Exists(Path.Combine(standIn.Storage, StorageFactory.GetGameFolder(StandIn.GameId), file));
					// A file must be kept exactly when it is not in the case's list. For the news
					// clear, for example, the news file is gone (kept false, listed true) and the
					// achievements file stays (kept true, listed false).
					Assert.True(kept != Array.Exists(c.Files, f => f == file), file + (kept ? " was kept" : " was cleared"));
				}
			}
		}
	}

	/// <summary>
	/// Starts a device fetch and blocks until its handler fires or Wait runs out, then expects no
	/// error.
	/// </summary>
	private static void Fetch(DeviceRequestController tracker)
	{
		ManualResetEventSlim done = new ManualResetEventSlim();
		tracker.AddDeviceFetchedHandler((sender, e) => done.Set());
		tracker.FetchDevice();
		Assert.True(done.Wait(Wait), "the fetch did not end");
		Assert.Null(tracker.Error);
	}

	/// <summary>Records the kind of each event raised through it, and raises it at once.</summary>
	private sealed class RecordingDispatcher : IEventDispatcher
	{
		/// <summary>
		/// A concurrent bag, so events added from any thread and the test's later reads need no
		/// lock.
		/// </summary>
		public readonly System.Collections.Concurrent.ConcurrentBag<Type> Raised = new System.Collections.Concurrent.ConcurrentBag<Type>();

		public void Invoke(ActionCallback callback) { callback(); }

		public void Invoke<T>(T callback, Action<T> action) { action(callback); }

		/// <summary>
		/// Only this generic overload records the event type; the other two just run the callback
		/// at once.
		/// </summary>
		public void Invoke<T>(EventHandler<T> eventHandler, object sender, T eventArgs) where T : EventArgs
		{
			Raised.Add(typeof(T));
			eventHandler?.Invoke(sender, eventArgs);
		}
	}

	/// <summary>Collects what the library's log writes to the trace listeners.</summary>
	private sealed class LogCapture : TraceListener
	{
		/// <summary>
		/// Guarded by lock on itself, since trace output may be written from other threads while
		/// the test reads Text.
		/// </summary>
		private readonly StringBuilder text = new StringBuilder();

		/// <summary>
		/// Registers with the trace listeners as soon as it is made and removes itself on Dispose,
		/// so its using block bounds the capture.
		/// </summary>
		public LogCapture() { Trace.Listeners.Add(this); }

		public string Text { get { lock (text) return text.ToString(); } }

		public override void Write(string message) { lock (text) text.Append(message); }

		public override void WriteLine(string message) { lock (text) text.AppendLine(message); }

		protected override void Dispose(bool disposing) { Trace.Listeners.Remove(this); base.Dispose(disposing); }
	}
}
