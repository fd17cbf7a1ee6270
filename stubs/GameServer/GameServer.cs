// Stands in for the game's server (log.php, getplayerid.php, setsoldier.php, getmerc.php, updatemerc.php): players and mercenaries kept in memory, replies in the key:value:key:value form.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;

public static class GameServer {

	class Merc {
		public string firstName, lastName;
		public int playerID, maxHealth, speed, accuracy, reaction, evasion, special, level, gameCount, killCount, xpGained;
	}

	static HttpListener listener;
	static object gate = new object();
	static int lastPlayerID;
	static Dictionary<int, Merc> mercs = new Dictionary<int, Merc>();
	static Random random = new Random();

	public static void Main (string[] args) {
		int port = Start(args.Length > 0 ? int.Parse(args[0]) : 8080);
		Console.WriteLine("GameServer on http://127.0.0.1:" + port + "/ (Ctrl+C ends it)");
		Thread.Sleep(Timeout.Infinite);
	}

	// Starts a fresh server (no players, no mercenaries); port 0 takes a free one. Returns the port.
	public static int Start (int port) {
		Stop();
		if (port == 0) {
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
		}
		lock (gate) {
			lastPlayerID = 0;
			mercs.Clear();
		}
		listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		HttpListener l = listener;
		Thread thread = new Thread(delegate() { Serve(l); });
		thread.IsBackground = true;
		thread.Start();
		return port;
	}

	public static void Stop () {
		if (listener == null) {
			return;
		}
		listener.Close();
		listener = null;
	}

	static void Serve (HttpListener l) {
		while (true) {
			HttpListenerContext context;
			try {
				context = l.GetContext();
			} catch (Exception) {
				return; // closed
			}
			string page = context.Request.Url.AbsolutePath.TrimStart('/');
			NameValueCollection args = HttpUtility.ParseQueryString(context.Request.Url.Query);
			string reply;
			lock (gate) {
				reply = Answer(page, args);
			}
			if (reply == null) {
				context.Response.StatusCode = 404;
				reply = "";
			}
			byte[] body = Encoding.UTF8.GetBytes(reply);
			context.Response.ContentType = "text/plain; charset=utf-8";
			context.Response.ContentLength64 = body.Length;
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}
	}

	static string Answer (string page, NameValueCollection args) {
		switch (page) {
		case "log.php":
			Console.WriteLine("log " + args["type"] + ": " + args["msg"]);
			return "status:ok";

		case "getplayerid.php":
			if (args["playerID"] == null) {
				lastPlayerID++;
				return "status:ok:id:" + lastPlayerID;
			}
			Merc mine;
			if (! mercs.TryGetValue(Number(args["playerID"]), out mine)) {
				return "status:fail";
			}
			return Reply(mine);

		case "setsoldier.php":
			int player = Number(args["playerID"]);
			if (player < 1 || player > lastPlayerID) {
				return "status:fail";
			}
			Merc merc = new Merc();
			merc.playerID = player;
			merc.firstName = args["fname"] ?? "";
			merc.lastName = args["lname"] ?? "";
			merc.maxHealth = Number(args["health"]);
			merc.speed = Number(args["spd"]);
			merc.accuracy = Number(args["acc"]);
			merc.reaction = Number(args["rea"]);
			merc.evasion = Number(args["ev"]);
			merc.special = Number(args["spc"]);
			merc.level = Number(args["lvl"]);
			merc.gameCount = Number(args["gc"]);
			merc.killCount = Number(args["kc"]);
			merc.xpGained = Number(args["xp"]);
			mercs[player] = merc;
			return "status:ok";

		case "getmerc.php":
			int asker = Number(args["playerID"]);
			int level = Number(args["level"]);
			int range = Number(args["range"]);
			List<Merc> fits = new List<Merc>();
			foreach (Merc m in mercs.Values) {
				if (m.playerID != asker && Math.Abs(m.level - level) <= range) {
					fits.Add(m);
				}
			}
			if (fits.Count == 0) {
				return "status:none";
			}
			return Reply(fits[random.Next(fits.Count)]);

		case "updatemerc.php":
			Merc fought;
			if (! mercs.TryGetValue(Number(args["playerID"]), out fought)) {
				return "status:fail";
			}
			fought.gameCount++;
			fought.killCount += Number(args["kills"]);
			fought.xpGained += Number(args["xpgain"]);
			return "status:ok";
		}
		return null;
	}

	static int Number (string s) {
		int n;
		return int.TryParse(s, out n) ? n : -1;
	}

	static string Reply (Merc m) {
		return "status:ok" +
			":firstName:" + m.firstName +
			":lastName:" + m.lastName +
			":maxHealth:" + m.maxHealth +
			":speed:" + m.speed +
			":accuracy:" + m.accuracy +
			":reaction:" + m.reaction +
			":evasion:" + m.evasion +
			":special:" + m.special +
			":level:" + m.level +
			":playerID:" + m.playerID +
			":gameCount:" + m.gameCount +
			":killCount:" + m.killCount +
			":xpGained:" + m.xpGained;
	}
}
