/*
 * Drives challenges through several signed-in users of one game whose balances start at 100.00.
 * One user creates a challenge with a stake and opens it by submitting a score, which takes the
 * stake from that balance. Another user lists open challenges, accepts one, which also takes the
 * stake, and plays it out with a score. The higher score wins the prize, and a tie has no winner.
 * The helpers wrap each asynchronous call in StandIn.Run and return its error, null on success.
 * Most checks read the session's Challenge and Balance, which the client updates as the requests
 * end.
 */
using System;
using System.Linq;
using System.Threading;
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;
using Xunit;
using Range = Pridavex.GarneMex.API.Model.Range;

/// <summary>
/// Challenges through the client: stakes and creating, accepting, playing out with scores, and the
/// open and history lists, against the stand-in's challenges and balances (100.00 to start).
/// </summary>
public class ChallengeTests
{
	/// <summary>The data file's game whose users start with a balance.</summary>
	private const string GameId = "challenge-game";
	private const string Secret = "challenge-secret";

	/// <summary>
	/// Clients of several users in one test: all are made before any signs in, so none restores
	/// another's stored session.
	/// </summary>
	private static PridavexClient[] Players(int count)
	{
		// Every client is created before the loop signs any of them in, as the summary above
		// requires.
		PridavexClient[] clients = Enumerable.Range(0, count).Select(i => StandIn.Client(GameId, Secret)).ToArray();
		foreach (PridavexClient client in clients)
		{
			StandIn.Authenticate(client, true);
		}
		return clients;
	}

	private static PridavexError Accept(PridavexClient client, Challenge challenge)
	{
		IChallengeController controller = client.CreateChallengeController();
		return StandIn.Run(controller, set => controller.ChallengeAccepted += (sender, e) => set(), () => controller.AcceptChallenge(challenge));
	}

	private static PridavexError Play(PridavexClient client, double result)
	{
		IScoreController controller = client.CreateScoreController();
		// The score that is submitted is what opens, or plays out, the session's current
		// challenge.
		return StandIn.Run(controller, set => controller.ScoreSubmitted += (sender, e) => set(), () => controller.Submit(controller.CreateScore(result, 0, 1, 1)));
	}

	private static Challenge[] List(PridavexClient client, ChallengesList list, bool allOfGame = false)
	{
		IChallengesController controller = client.CreateChallengesController();
		Assert.Null(StandIn.Run(controller, set => controller.ChallengesLoaded += (sender, e) => set(),
			() => { if (allOfGame) controller.LoadChallenges(list, null, new Range(0, 10)); else controller.LoadChallenges(list); }));
		return controller.Challenges;
	}

	/// <summary>The contender creates a challenge for the stake (anyone, or the contestant named) and opens it with a score.</summary>
	private static Challenge Open(PridavexClient client, double stake, double result, User contestant = null)
	{
		IChallengeController controller = client.CreateChallengeController();
		// Creating only sets the session challenge; the Play call after it submits the contender's
		// score, which opens the challenge on the server and takes the stake.
		controller.CreateChallenge(controller.CreateStake(stake), contestant, 1, 1);
		Assert.Null(Play(client, result));
		return client.Session.Challenge;
	}

	/// <summary>Plays the session's challenge and returns it as it ended (the session keeps no finished challenge).</summary>
	private static Challenge PlayOut(PridavexClient client, double result)
	{
		Challenge ended = null;
		// Subscribes before playing because the session's challenge is cleared once the challenge
		// ends; the event is the only place the finished challenge is seen.
		client.Session.ChallengeChanged += (sender, e) => ended = e.NewChallenge;
		Assert.Null(Play(client, result));
		return ended;
	}

	/// <summary>Runs a test with a stand-in and the clients of several users.</summary>
	private static void WithPlayers(int count, Action<StandIn, PridavexClient[]> test)
	{
		using (StandIn standIn = new StandIn())
		{
			PridavexClient[] players = Players(count);
			try
			{
				test(standIn, players);
			}
			finally
			{
				// The players are disposed inside the using block, so every client is closed
				// before the StandIn server is.
				Array.ForEach(players, player => player.Dispose());
			}
		}
	}

	/// <summary>The first player opens a challenge for anyone (stake 10.00, score 50); the second accepts it from its open list.</summary>
	private static void OpenAndAccept(PridavexClient[] players)
	{
		Open(players[0], 10, 50);
		Assert.Null(Accept(players[1], List(players[1], ChallengesList.Open)[0]));
	}

	[Fact]
	public void StakesAndCreatingMakeTheSessionChallenge()
	{
		WithPlayers(1, (standIn, players) =>
		{
			PridavexClient client = players[0];
			// The service registered for IStakeProvider is the challenge controller itself, hence
			// the cast.
			IChallengeController controller = (IChallengeController)client.GetService(typeof(IStakeProvider));
			Assert.Equal(100.0, client.Session.Balance.Value);
			Assert.NotEmpty(controller.Stakes);
			Assert.All(controller.Stakes, stake => Assert.True(stake.Value < 100.0));
			SessionChallengeChangedEventArgs changed = null;
			client.Session.ChallengeChanged += (sender, e) => changed = e;
			// Creating charges nothing: the balance stays at 100.0 until a score opens the
			// challenge.
			Challenge challenge = controller.CreateChallenge(controller.CreateStake(2.5), null, 1, 2);
			Assert.Same(challenge, client.Session.Challenge);
			Assert.Same(challenge, changed.NewChallenge);
			Assert.Equal(ChallengeState.Created, challenge.State);
			Assert.Equal(2.5, challenge.Stake.Value);
			Assert.Same(client.Session.User, challenge.Contender);
			Assert.Null(challenge.Contestant);
			Assert.Equal(100.0, client.Session.Balance.Value);
		});
	}

	[Fact]
	public void ContenderAcceptsOwnChallengeOnTheClient()
	{
		WithPlayers(1, (standIn, players) =>
		{
			PridavexClient client = players[0];
			IChallengeController controller = client.CreateChallengeController();
			Challenge created = controller.CreateChallenge(controller.CreateStake(10), null, 1, 1);
			// With the server gone, the accept below can only succeed if it is handled on the
			// client.
			standIn.Server.Dispose();
			Assert.Null(Accept(client, created));
			// Accepting one's own created challenge gives the session a new challenge object that
			// is still Created and has no server ID yet.
			Assert.NotSame(created, client.Session.Challenge);
			Assert.Same(client.Session.User, client.Session.Challenge.Contender);
			Assert.Equal(ChallengeState.Created, client.Session.Challenge.State);
			Assert.Null(client.Session.Challenge.ID);
		});
	}

	[Fact]
	public void OpenedChallengeIsRestoredWithTheSession()
	{
		WithPlayers(1, (standIn, players) =>
		{
			Challenge opened = Open(players[0], 10, 50);
			// A new client for the same game restores the stored session, including the opened
			// challenge. It has the contender score of 50 and the balance of 100 - 10 = 90.
			using (PridavexClient restarted = StandIn.Client(GameId, Secret))
			{
				Challenge restored = restarted.Session.Challenge;
				Assert.Equal(opened.ID, restored.ID);
				Assert.Equal(ChallengeState.Opened, restored.State);
				Assert.Same(restarted.Session.User, restored.Contender);
				Assert.Equal(50.0, restored.ContenderScore.Result);
				Assert.Equal(10.0, restored.Stake.Value);
				Assert.Equal(90.0, restarted.Session.Balance.Value);
			}
		});
	}

	[Fact]
	public void ChallengeOpenedAcceptedAndWonMovesBothBalances()
	{
		WithPlayers(2, (standIn, players) =>
		{
			PridavexClient contender = players[0], contestant = players[1];
			Challenge opened = Open(contender, 10, 50);
			Assert.Equal(ChallengeState.Opened, opened.State);
			Assert.NotNull(opened.ID);
			// Opening took the stake: 100 - 10 = 90.
			Assert.Equal(90.0, contender.Session.Balance.Value);

			Challenge listed = Assert.Single(List(contestant, ChallengesList.Open));
			Assert.Equal(opened.ID, listed.ID);
			Assert.True(listed.IsPlayableFor(contestant.Session.User));
			Assert.Equal(50.0, listed.ContenderScore.Result);

			Assert.Null(Accept(contestant, listed));
			Assert.Equal(ChallengeState.Accepted, contestant.Session.Challenge.State);
			// Accepting also takes the stake from the contestant: 100 - 10 = 90.
			Assert.Equal(90.0, contestant.Session.Balance.Value);

			// Scoring 80 against the contender's 50 wins. The prize is both stakes, 20, so the
			// contestant ends at 90 + 20 = 110, and the contender stays at 90.
			Challenge ended = PlayOut(contestant, 80);
			Assert.Equal(ChallengeState.Completed, ended.State);
			Assert.True(ended.IsWinner);
			Assert.Equal(20.0, ended.Prize.Value);
			Assert.Null(contestant.Session.Challenge);
			Assert.Equal(110.0, contestant.Session.Balance.Value);
			Assert.Equal(90.0, contender.Session.Balance.Value);

			Challenge past = Assert.Single(List(contender, ChallengesList.History));
			Assert.Equal(opened.ID, past.ID);
			Assert.True(past.IsLoser);
			Assert.Equal(contestant.Session.User.ID, past.Winner.ID);
			// The completed challenge is no longer listed as open.
			Assert.Empty(List(contestant, ChallengesList.Open));
		});
	}

	[Fact]
	public void ChallengeScoreFailingOnTheConnectionIsKept()
	{
		WithPlayers(2, (standIn, players) =>
		{
			OpenAndAccept(players);
			// The score below fails on the connection, and the client keeps it in FailedScores
			// with its result and user.
			standIn.Server.Dispose();
			Assert.NotNull(Play(players[1], 70));
			Score kept = Assert.Single(players[1].FailedScores);
			Assert.Equal(70.0, kept.Result);
			Assert.Same(players[1].Session.User, kept.User);
			// The failed score leaves the session's challenge Accepted.
			Assert.Equal(ChallengeState.Accepted, players[1].Session.Challenge.State);
		});
	}

	[Fact]
	public void StakeAboveTheBalanceIsRefused()
	{
		WithPlayers(2, (standIn, players) =>
		{
			IChallengeController controller = players[0].CreateChallengeController();
			Money tooHigh = controller.CreateStake(150);
			// Stakes offers only amounts below the balance, so 150 is not among them.
			Assert.DoesNotContain(tooHigh, controller.Stakes);
			// Creating with a stake of 150 is still allowed on the client; it is the opening score
			// that the server refuses with IncompatibleParameters.
			controller.CreateChallenge(tooHigh, null, 1, 1);
			Assert.Equal(StatusCode.IncompatibleParameters, Play(players[0], 50).Status);
			Assert.Equal(ChallengeState.Created, players[0].Session.Challenge.State);
			Assert.Equal(100.0, players[0].Session.Balance.Value);

			// The server keeps what is left: 40.00 after one stake of 60.00 cannot take another.
			Challenge own = Open(players[1], 60, 50);
			// The first player opens its own 60.00 challenge, so the second player has one open
			// challenge to try to accept.
			Open(players[0], 60, 50);
			Challenge other = List(players[1], ChallengesList.Open).Single(c => c.ID != own.ID);
			Assert.Equal(StatusCode.IncompatibleParameters, Accept(players[1], other).Status);
			Assert.Equal(40.0, players[1].Session.Balance.Value);
			// The refused accept leaves the second player's session on its own challenge.
			Assert.Same(own, players[1].Session.Challenge);
		});
	}

	[Fact]
	public void ChallengeIsAcceptedOnlyByItsContestant()
	{
		WithPlayers(3, (standIn, players) =>
		{
			PridavexClient contender = players[0], other = players[1], named = players[2];
			Challenge opened = Open(contender, 10, 50, named.Session.User);
			// A challenge named for one contestant is left out of everyone else's open list, but
			// it still shows when the whole game is listed.
			Assert.Empty(List(other, ChallengesList.Open));
			Challenge listed = Assert.Single(List(other, ChallengesList.Open, true));
			Assert.Equal(StatusCode.Conflict, Accept(other, listed).Status);
			Assert.Null(other.Session.Challenge);
			Assert.Equal(100.0, other.Session.Balance.Value);
			// The contender cannot accept its own opened challenge either; only the named user
			// can, and it pays the stake of 10.
			Assert.Equal(StatusCode.Conflict, Accept(contender, opened).Status);
			Assert.Null(Accept(named, Assert.Single(List(named, ChallengesList.Open))));
			Assert.Equal(90.0, named.Session.Balance.Value);
		});
	}

	[Fact]
	public void TieHasNoWinnerAndNoPrize()
	{
		WithPlayers(2, (standIn, players) =>
		{
			OpenAndAccept(players);
			// The contestant scores 50, the same as the contender, so the challenge completes as a
			// tie.
			Challenge ended = PlayOut(players[1], 50);
			Assert.Equal(ChallengeState.Completed, ended.State);
			Assert.Null(ended.Winner);
			Assert.False(ended.IsWinner);
			// Without a prize the contestant's balance stays at 100 - 10 = 90.
			Assert.Equal(90.0, players[1].Session.Balance.Value);
			Assert.Null(Assert.Single(List(players[0], ChallengesList.History)).Winner);
		});
	}
}
