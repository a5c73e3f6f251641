/*
 * Runs score jobs against a StandIn server. NewUser sets PRIDAVEX_STORAGE_PATH to a folder per
 * name before creating a client, so different names become different users and a repeated name
 * brings back the same user. SubmitThree relies on this to give one user 100 and 300 and another
 * user 200. Tests then read leaderboard pages, ranks by user or by an unsubmitted score, and
 * paging errors, all in the global search list. One test points PRIDAVEX_SERVER_URL at a port from
 * StandIn.FreePort so that submissions fail; the failed scores are kept in storage and resent from
 * a later client.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;
using Pridavex.StandIn;
using Xunit;
using Range = Pridavex.GarneMex.API.Model.Range;

/// <summary>
/// The score jobs against the stand-in: submit (previous score, failed scores), leaderboard pages,
/// ranks and the configured score formatter.
/// </summary>
public class ScoreTests
{
	/// <summary>A client of its own user: a fresh storage folder, authenticated through the licence.</summary>
	private static PridavexClient NewUser(StandIn standIn, string name)
	{
		// Set before StandIn.Client so the new client stores its session under this name's folder.
		Environment.SetEnvironmentVariable("PRIDAVEX_STORAGE_PATH", Path.Combine(standIn.Storage, name));
		PridavexClient client = StandIn.Client();
		StandIn.Authenticate(client, true);
		return client;
	}

	private static IScoreController Submit(PridavexClient client, double result, int mode = 0)
	{
		// Arguments are result, minor result (0), mode and level (1), matching how the other tests
		// read MinorResult, GetMode and GetLevel.
		return Submit(client, client.CreateScoreController().CreateScore(result, 0, mode, 1));
	}

	private static IScoreController Submit(PridavexClient client, Score score)
	{
		IScoreController controller = client.CreateScoreController();
		StandIn.Run(controller, set => controller.ScoreSubmitted += (sender, e) => set(), () => controller.Submit(score));
		return controller;
	}

	/// <summary>Two users' three scores, one client at a time (each stores in its own folder); returns the user ids.</summary>
	private static string[] SubmitThree(StandIn standIn)
	{
		string[] ids = new string[3];
		int i = 0;
		// The order matters: "first" submits 100, "second" 200, then "first" again 300 from a new
		// client over its earlier folder.
		foreach (Tuple<string, double> entry in new[] { Tuple.Create("first", 100.0), Tuple.Create("second", 200.0), Tuple.Create("first", 300.0) })
		{
			using (PridavexClient client = NewUser(standIn, entry.Item1))
			{
				Submit(client, entry.Item2);
				ids[i++] = client.Session.User.ID;
			}
		}
		// Equal ids show that reopening a folder resumes the same user rather than registering a
		// new one.
		Assert.Equal(ids[0], ids[2]);
		return ids;
	}

	/// <summary>
	/// Loads one page of the global list for a mode; Range.Zero returns every score.
	/// </summary>
	private static IScoresController Load(PridavexClient client, int mode, Range range)
	{
		IScoresController controller = client.CreateScoresController();
		ScoreSearchList global = client.CreateScoreSearchListProvider().GlobalSearchList;
		StandIn.Run(controller, set => controller.ScoresLoaded += (sender, e) => set(), () => controller.LoadScores(global, mode, range));
		return controller;
	}

	private static IRankingController Rank(PridavexClient client, User user, int mode)
	{
		IRankingController controller = client.CreateRankingController();
		ScoreSearchList global = client.CreateScoreSearchListProvider().GlobalSearchList;
		StandIn.Run(controller, set => controller.RankingLoaded += (sender, e) => set(), () => controller.LoadRanking(user, global, mode));
		return controller;
	}

	[Fact]
	public void SubmitReturnsThePreviousScoreOfUserAndMode()
	{
		using (StandIn standIn = new StandIn())
		using (PridavexClient client = NewUser(standIn, "player"))
		{
			IScoreProvider provider = (IScoreProvider)client.GetService(typeof(IScoreProvider));
			// On the first submission the asserted PreviousScore equals the submitted 120; the
			// later, lower 90 then reports 120 as its previous score.
			Assert.Equal(120, Submit(client, provider.CreateScore(120, 0, 0, 1)).PreviousScore.Result);
			IScoreController second = Submit(client, 90);
			Assert.Null(second.Error);
			Assert.Equal(90, second.Score.Result);
			Assert.Equal(120, second.PreviousScore.Result);
			Assert.Empty(client.FailedScores);
		}
	}

	[Fact]
	public void ScoreSubmittedBeforeTheSessionIsLoadedGoesInUnderTheAuthenticatedUser()
	{
		using (StandIn standIn = new StandIn())
		using (PridavexClient client = StandIn.Client())
		{
			// Accepting the licence in the handler lets authentication complete when the submit
			// job needs a session, with no explicit sign-in.
			client.LicenseRequiresAcceptance += (sender, e) => e.Guard.Accept();
			IScoreController submitted = Submit(client, 42);
			Assert.Null(submitted.Error);
			Assert.Equal(SessionStatus.Authenticated, client.Session.Status);
			Score listed = Assert.Single(Load(client, 0, Range.Zero).Scores);
			Assert.Equal(42, listed.Result);
			Assert.Equal(client.Session.User.ID, listed.User.ID);
		}
	}

	[Fact]
	public void LeaderboardPageListsScoresInOrder()
	{
		using (StandIn standIn = new StandIn())
		{
			string[] ids = SubmitThree(standIn);
			using (PridavexClient client = NewUser(standIn, "viewer"))
			{
				IScoresController scores = Load(client, 0, new Range(0, 10));
				Assert.Null(scores.Error);
				// Scores come highest first with ranks 1 to 3, and HasNextRange is false because
				// three scores fit in a range of ten.
				Assert.Equal(new double[] { 300, 200, 100 }, scores.Scores.Select(s => s.Result));
				Assert.Equal(new ulong[] { 1, 2, 3 }, scores.Scores.Select(s => s.Rank));
				Assert.Equal(new[] { ids[0], ids[1], ids[0] }, scores.Scores.Select(s => s.User.ID));
				Assert.False(scores.HasNextRange);
			}
		}
	}

	[Fact]
	public void RankOfEachUserFollowsTheOrderOutOfAll()
	{
		using (StandIn standIn = new StandIn())
		{
			SubmitThree(standIn);
			using (PridavexClient second = NewUser(standIn, "second"))
			{
				IRankingController ranking = Rank(second, second.Session.User, 0);
				// The 200 score ranks 2 of the three; Offset is 3 here and also in the no-score
				// test, where three scores exist in mode 0.
				Assert.Equal(2ul, ranking.Rank);
				Assert.Equal(3ul, ranking.Offset);
				Assert.Equal(200, ranking.Score.Result);
			}
			using (PridavexClient first = NewUser(standIn, "first"))
			{
				// The first user holds 100 and 300, and ranks by the better score, 300.
				Assert.Equal(1ul, Rank(first, first.Session.User, 0).Rank);
				IRankingController byScore = first.CreateRankingController();
				Score score = first.CreateScoreController().CreateScore(250, 0, 0, 1);
				ScoreSearchList global = first.CreateScoreSearchListProvider().GlobalSearchList;
				// A score of 250 that was never submitted ranks 2, between 300 and 200.
				StandIn.Run(byScore, set => byScore.RankingLoaded += (sender, e) => set(), () => byScore.LoadRanking(score, global));
				Assert.Equal(2ul, byScore.Rank);
				Assert.Equal(2ul, byScore.Score.Rank);

				IScoresController around = first.CreateScoresController();
				// Listing around the 250 score includes it, giving four results ranked 1 to 4.
				StandIn.Run(around, set => around.ScoresLoaded += (sender, e) => set(), () => around.LoadScores(global, byScore.Score, new Range(0, 10)));
				Assert.Equal(new double[] { 300, 250, 200, 100 }, around.Scores.Select(s => s.Result));
				Assert.Equal(new ulong[] { 1, 2, 3, 4 }, around.Scores.Select(s => s.Rank));
			}
		}
	}

	[Fact]
	public void ScorePrintsThroughConfiguredFormatter()
	{
		ConfigurationBuilder builder = new ConfigurationBuilder(null, new Version(1, 0), StandIn.GameId, StandIn.Secret, "USD");
		builder.SetGame(null, new Version(1, 0), StandIn.GameId, StandIn.Secret, "USD", 2);
		builder.SetScoreFormatterContent(StandInServer.Token(-1558469800) + "=%r points in %m\n" + StandInServer.Token(-1558470468) + "1=Hard\n3=Castle\n");
		using (StandIn standIn = new StandIn())
		using (PridavexClient client = new PridavexClient(builder))
		{
			// Mode 1 and level 3 resolve to the names Hard and Castle given in the content.
			Score score = client.CreateScoreController().CreateScore(42, 0, 1, 3);
			Assert.Equal("42 points in Hard", client.Game.ScoreFormatter.Format(score));
			Assert.Equal("Hard", client.Game.ScoreFormatter.GetMode(1));
			Assert.Equal("Castle", client.Game.ScoreFormatter.GetLevel(3));
		}
	}

	[Fact]
	public void PagingPastTheEdgesEndsInRangeStatus()
	{
		using (StandIn standIn = new StandIn())
		{
			SubmitThree(standIn);
			using (PridavexClient client = NewUser(standIn, "viewer"))
			{
				// Two of three scores fit, so a next range exists.
				IScoresController scores = Load(client, 0, new Range(0, 2));
				Assert.True(scores.HasNextRange);
				Assert.Equal(new double[] { 300, 200 }, scores.Scores.Select(s => s.Result));
				// This call is expected to end in NoPreviousRange because the page already starts
				// at 0, so no ScoresLoaded hook is given.
				StandIn.Run(scores, set => { }, scores.LoadPreviousRange);
				Assert.Equal(StatusCode.NoPreviousRange, scores.Error.Status);

				// The next range starts at 2 and returns the last score with rank 3, after which
				// no further range exists.
				StandIn.Run(scores, set => scores.ScoresLoaded += (sender, e) => set(), scores.LoadNextRange);
				Assert.Equal(new double[] { 100 }, scores.Scores.Select(s => s.Result));
				Assert.Equal(new ulong[] { 3 }, scores.Scores.Select(s => s.Rank));
				Assert.False(scores.HasNextRange);
				StandIn.Run(scores, set => { }, scores.LoadNextRange);
				Assert.Equal(StatusCode.NoNextRange, scores.Error.Status);
			}
		}
	}

	[Fact]
	public void ScoreFailedWhileServerDownIsKeptAcrossStartsAndSentLater()
	{
		using (StandIn standIn = new StandIn())
		{
			// Registers and stores the user while the server is still reachable, so the offline
			// client below has a session to submit under.
			NewUser(standIn, "player").Dispose();
			Environment.SetEnvironmentVariable("PRIDAVEX_SERVER_URL", "http://127.0.0.1:" + StandIn.FreePort() + "/");
			using (PridavexClient offline = StandIn.Client())
			{
				IScoreController controller = offline.CreateScoreController();
				// Counts two failures because two submissions are started and each raises
				// RequestFailed once.
				CountdownEvent failures = new CountdownEvent(2);
				controller.RequestFailed += (sender, e) => failures.Signal();
				controller.Submit(controller.CreateScore(77, 5, 0, 2));
				controller.Submit(controller.CreateScore(66, 0, 0, 2));
				Assert.True(failures.Wait(TimeSpan.FromSeconds(20)), "the submissions did not end");
				Assert.Equal(StatusCode.InvalidServerConnection, controller.Error.Status);
				// Failed scores are kept in submission order.
				Assert.Equal(new double[] { 77, 66 }, offline.FailedScores.Select(s => s.Result));
			}
			Environment.SetEnvironmentVariable("PRIDAVEX_SERVER_URL", standIn.Server.BaseUrl);
			using (PridavexClient client = StandIn.Client())
			{
				// A new client reads them back from storage, minor results included.
				Score[] failed = client.FailedScores;
				Assert.Equal(new double[] { 77, 66 }, failed.Select(s => s.Result));
				Assert.Equal(new double[] { 5, 0 }, failed.Select(s => s.MinorResult));
				// The list is cleared before resending, and each successful resend leaves it
				// empty.
				client.ClearFailedScores();
				Assert.Empty(client.FailedScores);
				foreach (Score score in failed)
				{
					Assert.Null(Submit(client, score).Error);
				}
				Assert.Empty(client.FailedScores);
				// Both resent scores reach the board, listed highest first.
				Assert.Equal(new double[] { 77, 66 }, Load(client, 0, Range.Zero).Scores.Select(s => s.Result));
			}
		}
	}

	[Fact]
	public void ModesAreKeptApartAndAUserWithoutScoreHasNoRank()
	{
		using (StandIn standIn = new StandIn())
		{
			SubmitThree(standIn);
			using (PridavexClient client = NewUser(standIn, "other"))
			{
				// This score goes into mode 1, so mode 0 keeps only the three from SubmitThree.
				Submit(client, 50, 1);
				Assert.Equal(new double[] { 50 }, Load(client, 1, new Range(0, 10)).Scores.Select(s => s.Result));
				IRankingController none = Rank(client, client.Session.User, 0);
				// Rank 0 with a null Score means this user has no score in mode 0.
				Assert.Equal(0ul, none.Rank);
				Assert.Equal(3ul, none.Offset);
				Assert.Null(none.Score);
				Assert.Equal(1ul, Rank(client, client.Session.User, 1).Rank);
			}
		}
	}
}
