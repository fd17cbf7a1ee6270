// The server mercenary exchange: Server's own calls, driven on the engine, against the stand-in server.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

public class ServerTests : GameTest, IDisposable
{
	readonly StringWriter log = new StringWriter();
	readonly TextWriter console = Console.Out;

	public ServerTests()
	{
		// Start returns the port the server listens on.
		Server.mServerName = "http://127.0.0.1:" + GameServer.Start(0) + "/";
		// Server's output is captured so that Logged can search it.
		Console.SetOut(log);
	}

	/// <summary>
	/// This hides the base Dispose, so it calls that itself after restoring the console and
	/// reachability.
	/// </summary>
	public new void Dispose()
	{
		Console.SetOut(console);
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		GameServer.Stop();
		base.Dispose();
	}

	[Fact]
	public void GetsPlayerId()
	{
		// Touching Instance is what starts the ID request.
		_ = Server.Instance;
		// A fresh server hands out 1 as its first ID.
		Assert.Equal(1, PlayerID());
	}

	[Fact]
	public void SubmitsPlayerMercenaryAndGetsItBack()
	{
		Server server = Server.Instance;
		PlayerID();
		server.SubmitPlayerMercenary(new MercData(Soldier("Jack", "Reed", 3)));

		MercData back = Ask(server.GetPlayerMercenary, delegate(MercData m) { return m != null; });
		Assert.Equal("Jack Reed", back.mFirstName + " " + back.mLastName);
		// Health comes back as the health of rating 4, not as the rating itself.
		Assert.Equal(Statistics.HealthByRating(4), back.mMaxHealth);
		Assert.Equal(new int[] {6, 7, 5, 3, 2, 3}, new int[] {back.mSpeed, back.mAccuracy, back.mReaction, back.mEvasion, back.mSpecial, back.mLevel});
		Assert.Equal(new int[] {1, 0, 0, 0}, new int[] {back.mPlayerID, back.mGameCount, back.mKillCount, back.mXPGained});
	}

	[Fact]
	public void GetsEnemyMercenaryOfLevelAndRange()
	{
		MercData enemy = EnemyOfLevel(3, 4, 1);
		Assert.Equal("Jack", enemy.mFirstName);
		Assert.Equal(3, enemy.mLevel);
		Assert.Equal(1, enemy.mPlayerID);
	}

	[Fact]
	public void UpdatesEnemyMercenaryKillsAndXp()
	{
		MercData enemy = EnemyOfLevel(3, 3, 0);
		// The ID is player 1's, the owner of the enemy mercenary.
		Server.Instance.UpdateEnemyMercenary(enemy.mPlayerID, 2, 150);

		// A game count of 1 shows the update has landed.
		MercData after = Ask(delegate(Action<MercData> cb) { Server.Instance.GetEnemyMercenary(3, 0, cb); }, delegate(MercData m) { return m != null && m.mGameCount == 1; });
		Assert.Equal(new int[] {1, 2, 150}, new int[] {after.mGameCount, after.mKillCount, after.mXPGained});
	}

	// status fail (the player has no mercenary yet) and status none (no enemy in range): no mercenary is handed back
	[Fact]
	public void FailedStatusGivesNoMercenary()
	{
		EnemyOfLevel(3, 3, 0);
		// Accepting every answer lets the null reply through.
		Assert.Null(Ask(Server.Instance.GetPlayerMercenary, delegate(MercData m) { return true; }));
		Assert.Null(Ask(delegate(Action<MercData> cb) { Server.Instance.GetEnemyMercenary(6, 2, cb); }, delegate(MercData m) { return true; }));
		Assert.False(Logged("Unable to properly parse"));
	}

	// a name with the reply's separator in it: the reply can't be read, it is logged and nothing is handed back
	[Fact]
	public void BadReplyIsLoggedAndDropped()
	{
		Server server = Server.Instance;
		PlayerID();
		// The colon in the name splits the reply.
		server.SubmitPlayerMercenary(new MercData(Soldier("Jean:Luc", "Picard", 3)));

		Assert.Null(Ask(server.GetPlayerMercenary, delegate(MercData m) { return Logged("Unable to properly parse mercenary data"); }));
		Assert.True(Logged("Bad server reply! Length was uneven."));
	}

	// the server down: the request's error is logged and no ID is kept, so nothing is submitted;
	// no network at all: nothing is sent (the first ID the server gives afterwards is still 1)
	[Fact]
	public void NoNetworkGivesNoPlayerId()
	{
		GameServer.Stop();
		Server server = Server.Instance;
		Assert.True(RunUntil(delegate { return Logged("Server request error"); }));
		server.SubmitPlayerMercenary(new MercData(Soldier("Jack", "Reed", 3)));
		Assert.True(Logged("Can't submit player mercenary until PlayerID has been set!"));

		Server.mServerName = "http://127.0.0.1:" + GameServer.Start(0) + "/";
		Application.internetReachability = NetworkReachability.NotReachable;
		server.VerifyPlayerID();
		Engine.Run(1f);
		// While unreachable no request is sent, so no ID is stored.
		Assert.Equal(-1, PlayerPrefs.GetInt("UniquePlayerID", -1));

		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		server.VerifyPlayerID();
		// Getting 1 shows nothing reached the restarted server before.
		Assert.Equal(1, PlayerID());
	}

	static CharacterInfo Soldier(string first, string last, int level)
	{
		CharacterInfo c = new CharacterInfo(first, last);
		c.firstName = first;
		c.lastName = last;
		c.level = level;
		c.health.rating = 4;
		c.speed.rating = 6;
		c.accuracy.rating = 7;
		c.reaction.rating = 5;
		c.evasion.rating = 3;
		c.special.rating = 2;
		return c;
	}

	// player 1 submits a mercenary of that level; player 2 (this machine afterwards) asks for an enemy of a level and range
	MercData EnemyOfLevel(int mercLevel, int level, int range)
	{
		Server server = Server.Instance;
		PlayerID();
		server.SubmitPlayerMercenary(new MercData(Soldier("Jack", "Reed", mercLevel)));
		Ask(server.GetPlayerMercenary, delegate(MercData m) { return m != null; });
		BecomeNewPlayer();
		return Ask(delegate(Action<MercData> cb) { server.GetEnemyMercenary(level, range, cb); }, delegate(MercData m) { return m != null; });
	}

	void BecomeNewPlayer()
	{
		// With the ID cleared, VerifyPlayerID asks for a new one, which is 2.
		PlayerPrefs.SetInt("UniquePlayerID", -1);
		Server.Instance.VerifyPlayerID();
		PlayerID();
	}

	// the ID the server gave, once it has come
	int PlayerID()
	{
		RunUntil(delegate { return PlayerPrefs.GetInt("UniquePlayerID", -1) != -1; });
		return PlayerPrefs.GetInt("UniquePlayerID", -1);
	}

	bool Logged(string line)
	{
		return log.ToString().Contains(line);
	}

	// Asks again until the answer passes: what a page without an answer (setsoldier, updatemerc) sent has landed by then.
	// A reply that can't be read is only logged: that ends a round too.
	MercData Ask(Action<Action<MercData>> ask, Func<MercData, bool> landed)
	{
		MercData got = null;
		RunUntil(delegate {
			bool answered = false;
			// Any log line after this point also ends the inner wait.
			int logged = log.ToString().Length;
			ask(delegate(MercData m) { got = m; answered = true; });
			RunUntil(delegate { return answered || log.ToString().Length > logged; });
			return landed(got);
		});
		return got;
	}

	// Frames, with real time between them for the network, until done (false after 10 real seconds).
	static bool RunUntil(Func<bool> done)
	{
		Stopwatch watch = Stopwatch.StartNew();
		while (!done()) {
			if (watch.Elapsed.TotalSeconds > 10)
				return false;
			Engine.Frame();
			// The sleep gives the network real time between frames.
			Thread.Sleep(2);
		}
		return true;
	}
}
