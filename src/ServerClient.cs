/*
 * Talks to a remote game server over HTTP GET through Unity's WWW class, sending and receiving
 * mercenary stats packed in MercData. Server is a lazily built singleton whose Instance getter
 * also spawns a hidden GameObject to host coroutines and starts fetching a player ID that is
 * cached in PlayerPrefs. Each request method first checks CanConnect, and all but Log and the ID
 * fetch return early while the ID is still -1. Replies pass through WaitForURL, which logs
 * transport errors and otherwise hands ParseReply's key/value dictionary to the caller's callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Flat stat record that goes to and comes back from the server; ratings are narrowed to byte and
/// health to Int16 so they fit the query fields.
/// </summary>
public class MercData {
	public string mFirstName;
	public string mLastName;
	public int mPlayerID;
	public Int16 mMaxHealth;
	public byte mSpeed;
	public byte mAccuracy;
	public byte mReaction;
	public byte mEvasion;
	public byte mSpecial;
	public byte mLevel;
	public int mGameCount;
	public int mKillCount;
	public int mXPGained;

	public MercData (CharacterInfo aCharacter) {
		mFirstName = aCharacter.firstName;
		mLastName = aCharacter.lastName;

		mMaxHealth = (Int16)Statistics.HealthByRating(aCharacter.health.rating);
		// In an unchecked context the byte casts wrap rather than fail, so a rating of 300 would
		// be stored as 44.
		mSpeed = (byte)aCharacter.speed.rating;
		mAccuracy = (byte)aCharacter.accuracy.rating;
		mReaction = (byte)aCharacter.reaction.rating;
		mEvasion = (byte)aCharacter.evasion.rating;
		mSpecial = (byte)aCharacter.special.rating;
		mLevel = (byte)aCharacter.level;

		mGameCount = 0;
		mKillCount = 0;
		mXPGained = 0;

	}

	/// <summary>
	/// Placeholder values used as the starting object that the reply handlers overwrite field by
	/// field.
	/// </summary>
	public MercData () {
		mFirstName = "Default";
		mLastName = "Default";

		mMaxHealth = 1;
		mSpeed = 50;
		mAccuracy = 50;
		mReaction = 50;
		mEvasion = 50;
		mSpecial = 50;
		mLevel = 1;

		mGameCount = 0;
		mKillCount = 0;
		mXPGained = 0;
	}
}

public class Server {

	/// <summary>
	/// Command names are appended straight onto this base, so it must end with a slash.
	/// </summary>
	public static string mServerName = Environment.GetEnvironmentVariable("BREACH_SERVER_URL") ?? "http://game-server.example/";
	const string mServerKey = "SERVER_KEY_PLACEHOLDER";

	private MonoBehaviour mServerObject;
	/// <summary>
	/// -1 means no ID yet; it stays -1 until the asynchronous reply in VerifyPlayerID arrives.
	/// </summary>
	private int mPlayerID = -1;

	public Server () {}
	static Server mInstance = null;
	/// <summary>
	/// Rebuilds the host object whenever it is missing and re-runs VerifyPlayerID, which must come
	/// after Create because GetPlayerID's CanConnect check needs mServerObject set.
	/// </summary>
	public static Server Instance
	{
		get {
			if (mInstance == null) {
				// Create new instance
				mInstance = new Server();
			}
			if (mInstance.mServerObject == null) {
				// Create new server object
				mInstance.mServerObject = Create();
				// Make sure it has a PlayerID
				mInstance.VerifyPlayerID();
			}
			if (mInstance.mServerObject.gameObject == null) {
				// Server game object somehow got destroyed? Create new object. This won't kill any coroutines, though, because they're started on different objects.
				mInstance.mServerObject = Create();
				// Verify playerID in case it's the first thing we did
				mInstance.VerifyPlayerID();
			}
			return mInstance;
		}
	}

	/// <summary>
	/// Empty component that exists only so Server, a plain class, has a MonoBehaviour to start
	/// coroutines on.
	/// </summary>
	private class ServerBehaviour : MonoBehaviour {}

	static MonoBehaviour Create () {
		
		GameObject go = new GameObject("ServerObject");
		return go.AddComponent<ServerBehaviour> ();
	}

	public void Log (string aType, string aMessage) {

		if (! CanConnect()) {
			return;
		}

		string commandargs = "log.php?" + 
			"key=" + mServerKey + 
			"&type=" + WWW.EscapeURL (aType) +
			"&msg=" + WWW.EscapeURL (aMessage);

		mServerObject.StartCoroutine (WaitForURL (new WWW (mServerName + commandargs)));

	}

	public void VerifyPlayerID () {
		
		// A stored ID is reused across sessions; only when none is stored is the server asked for
		// a new one, and the result is written back under the same key.
		mPlayerID = PlayerPrefs.GetInt("UniquePlayerID", -1);
		
		if (mPlayerID == -1) {
			
			GetPlayerID(delegate(int aID){
				
				mPlayerID = aID;
				PlayerPrefs.SetInt("UniquePlayerID", mPlayerID);
				Debug.Log("Acquired playerID: " + mPlayerID);
				
			});
			
		}
		
	}

	public void SubmitPlayerMercenary (MercData aMercenary) {
		
		if (! CanConnect() ) {
			return;
		}
		
		if (mPlayerID == -1) {
			Debug.Log("Can't submit player mercenary until PlayerID has been set!");
			return;
		}
		
		// so much typing
		string commandargs = "setsoldier.php?" +
			"key=" + mServerKey + 
				"&playerID=" + mPlayerID + 
				"&fname=" + WWW.EscapeURL (aMercenary.mFirstName ?? string.Empty) +
				"&lname=" + WWW.EscapeURL (aMercenary.mLastName ?? string.Empty) +
				"&health=" + aMercenary.mMaxHealth +
				"&spd=" + aMercenary.mSpeed +
				"&acc=" + aMercenary.mAccuracy +
				"&rea=" + aMercenary.mReaction +
				"&ev=" + aMercenary.mEvasion +
				"&spc=" + aMercenary.mSpecial +
				"&lvl=" + aMercenary.mLevel +
				"&gc=" + aMercenary.mGameCount +
				"&kc=" + aMercenary.mKillCount +
				"&xp=" + aMercenary.mXPGained
				;
		
		mServerObject.StartCoroutine (WaitForURL (new WWW (mServerName + commandargs)));
		
	}

	public void GetPlayerMercenary (Action<MercData> onReceiveMerc) {
		
		if (! CanConnect() ) {
			return;
		}
		
		if (mPlayerID == -1) {
			Debug.Log("Can't get player's mercenary until PlayerID has been set!");
			return;
		}
		
		string commandargs = "getplayerid.php?" +
			"key=" + mServerKey +
				"&playerID=" + mPlayerID
				;
		
		
		// The reply arrives a frame or more later; callers must not expect onReceiveMerc to have
		// run when this method returns.
		mServerObject.StartCoroutine (WaitForURL (new WWW (mServerName + commandargs), delegate(Dictionary<string, string> aDict) {
			
			// A "fail" status reports null, while a missing key or a non-numeric value throws
			// inside the try below, which logs and returns without ever calling onReceiveMerc.
			if (aDict.ContainsKey("status") && aDict["status"] == "fail") {
				
				onReceiveMerc.Invoke(null);
				return;
			}

			var merc = new MercData ();

			try {
				merc.mFirstName = aDict["firstName"];
				merc.mLastName = aDict["lastName"];
				merc.mMaxHealth = (Int16)(int.Parse (aDict["maxHealth"]));
				merc.mSpeed = (byte)(int.Parse (aDict["speed"]));
				merc.mAccuracy = (byte)(int.Parse (aDict["accuracy"]));
				merc.mReaction = (byte)(int.Parse (aDict["reaction"]));
				merc.mEvasion = (byte)(int.Parse (aDict["evasion"]));
				merc.mSpecial = (byte)(int.Parse (aDict["special"]));
				merc.mLevel = (byte)(int.Parse (aDict["level"]));
				merc.mPlayerID = (int.Parse(aDict["playerID"]));
				merc.mGameCount = (int.Parse (aDict["gameCount"]));
				merc.mKillCount = (int.Parse (aDict["killCount"]));
				merc.mXPGained = (int.Parse (aDict["xpGained"]));
			} catch (Exception e) {
				Debug.Log ("Unable to properly parse mercenary data from server! " + e.Message);
				return;
			}

			onReceiveMerc.Invoke(merc);

		}));
		
	}

	public void GetEnemyMercenary (int aLevel, int aRange, Action<MercData> onReceiveMerc) {
		
		if (! CanConnect() ) {
			return;
		}
		
		if (mPlayerID == -1) {
			Debug.Log("Can't get enemy mercenary until PlayerID has been set!");
			return;
		}

		string commandargs = "getmerc.php?" +
			"key=" + mServerKey + 
				"&playerID=" + mPlayerID + 
				"&level=" + aLevel +
				"&range=" + aRange;

		mServerObject.StartCoroutine (WaitForURL (new WWW (mServerName + commandargs), delegate(Dictionary<string, string> aDict) {

			if (aDict.ContainsKey("status")) {
				// Unlike the player lookup, "none" is also treated as no result and reported as
				// null.
				if (aDict["status"] == "fail" || aDict["status"] == "none") {
					onReceiveMerc.Invoke(null);
					return;
				}
			}

			var merc = new MercData ();

			try {
				merc.mFirstName = aDict["firstName"];
				merc.mLastName = aDict["lastName"];
				merc.mMaxHealth = (Int16)(int.Parse (aDict["maxHealth"]));
				merc.mSpeed = (byte)(int.Parse (aDict["speed"]));
				merc.mAccuracy = (byte)(int.Parse (aDict["accuracy"]));
				merc.mReaction = (byte)(int.Parse (aDict["reaction"]));
				merc.mEvasion = (byte)(int.Parse (aDict["evasion"]));
				merc.mSpecial = (byte)(int.Parse (aDict["special"]));
				merc.mLevel = (byte)(int.Parse (aDict["level"]));
				merc.mPlayerID = (int.Parse(aDict["playerID"]));
				merc.mGameCount = (int.Parse (aDict["gameCount"]));
				merc.mKillCount = (int.Parse (aDict["killCount"]));
				merc.mXPGained = (int.Parse (aDict["xpGained"]));
			} catch (Exception e) {
				Debug.Log ("Unable to properly parse mercenary data from server! " + e.Message);
				return;
			}

			onReceiveMerc.Invoke(merc);

		}));
		
	}
	
	/// <summary>
	/// The opponent's ID goes into the playerID field; the local ID only gates whether the request
	/// is sent.
	/// </summary>
	public void UpdateEnemyMercenary (int aMercPlayerID, int aKills, int aXPGain) {
		
		if (! CanConnect() ) {
			return;
		}
		
		if (mPlayerID == -1) {
			Debug.Log("Can't update mercenary until PlayerID has been set!");
			return;
		}
		
		// so much typing...
		string commandargs = "updatemerc.php?" +
			"key=" + mServerKey + 
				"&playerID=" + aMercPlayerID + 
				"&kills=" + aKills +
				"&xpgain=" + aXPGain;
		
		mServerObject.StartCoroutine (WaitForURL (new WWW (mServerName + commandargs)));
		
	}

	// Gets a playerID (for either generating or identifying) and calls callback when done
	void GetPlayerID (Action<int> onReceiveID) {
		
		if (! CanConnect() ) {
			return;
		}
		
		string commandargs = "getplayerid.php?" +
							"key=" + mServerKey;
		
		mServerObject.StartCoroutine (WaitForURL (new WWW (mServerName + commandargs), delegate(Dictionary<string, string> aDict) {
			
			// Only a reply carrying status "ok" and a parseable "id" reaches the callback;
			// anything else is logged and the callback is skipped, leaving mPlayerID at -1.
			if (aDict.ContainsKey("status") && aDict["status"] == "ok" && aDict.ContainsKey("id")) {
				
				int id = 0;
				
				if (int.TryParse(aDict["id"], out id)) {
					
					onReceiveID.Invoke(id);
					
				} else {
					
					Debug.Log ("Received bad ID from Server: " + aDict["id"]);
					
				}
				
				
			} else {
				
				Debug.Log ("Received bad player ID message from the server!");
				Debug.Log (aDict);
				
			}
			
		}));
		
	}

	/// <summary>
	/// Yielding the WWW suspends the coroutine until the download finishes; with no callback the
	/// reply body is ignored, so fire-and-forget calls still surface errors in the log.
	/// </summary>
	IEnumerator WaitForURL(WWW aUrl, Action<Dictionary<string, string>> aCallback = null)
	{
		yield return aUrl;
		if(aUrl.error != null)
		{
			// Only the part before '?' is logged, so the query arguments are left out of the
			// message.
			Debug.Log(aUrl.url.Split('?')[0] + "\nServer request error: " + aUrl.error);
		}
		else if (aCallback != null)
		{
			aCallback(ParseReply(aUrl.text));
		}
	}

	Dictionary<string, string> ParseReply (string aText) {

		var result = new Dictionary<string, string>();
		// The reply is a flat run of key:value pairs, e.g. "status:ok:id:42" splits into four
		// pieces and yields {status=ok, id=42}.
		var pieces = aText.Split(new char[] { ':' });

		// An odd count such as "status:ok:id" cannot be paired, so an empty dictionary is returned
		// and callers see every key as missing.
		if (pieces.Length % 2 == 1) {
			Debug.Log ("Bad server reply! Length was uneven.");
			return result;
		}

		for (int i = 0; i < pieces.Length; i += 2) {
			result.Add (pieces[i], pieces[i + 1]);
		}

		return result;
	}

	bool CanConnect () {

		if (Application.internetReachability == NetworkReachability.NotReachable) {
			return false;
		}

		// Unity's overloaded equality makes a destroyed component or object compare equal to null
		// here, so a torn-down host counts as unable to connect.
		if (mServerObject == null || mServerObject.gameObject == null) {
			return false;
		} else {
			return true;
		}
	}

}
