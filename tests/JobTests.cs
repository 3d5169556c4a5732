// The example runs the main menu scene in a process of its own on files written here, so no static
// state leaks from one run into the next.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Facebook.Unity;
using UnityEngine;
using Xunit;

/// <summary>
/// The first and last tests build a DatabaseManager in this test process instead of through Run, so
/// they share this process's scene and static state.
/// </summary>
public class JobTests {
	const string Ann = """{"id": "100", "name": "Ann", "friends": [{"id": "200", "name": "Bob"}, {"id": "300", "name": "Cid"}]}""";
	const string Eve = """{"id": "7", "name": "Eve", "friends": []}""";

	// Ann, new to a database that holds her friends, has reached easy 5, hard 3 and advance 2.
	static readonly Lazy<(string output, string dir)> newPlayer = new (() => Run ("""
		{"players": {"200": {"fbId": "200", "easyLevel": 9, "hardLevel": 5, "advanceLevel": 3, "playerLevel": 48},
		"300": {"fbId": "300", "easyLevel": 2, "hardLevel": 1, "advanceLevel": 1, "playerLevel": 1}}}
		""", Ann, """{"MaxLevel4": 5, "MaxLevel6": 3, "MaxLevel8": 2}"""));

	// Runs the example on the files given (null: no such file) and returns what it printed and its folder.
	static (string output, string dir) Run (string database, string account, string prefs = null){
		string dir = Directory.CreateTempSubdirectory ().FullName;
		var start = new ProcessStartInfo ("dotnet", Path.Combine (AppContext.BaseDirectory, "Example.dll")) { RedirectStandardOutput = true };
		// Each setting names a file in the run's own folder even when its text is null, so null
		// means a missing file rather than an unset setting: an empty database, a failed sign-in,
		// or default levels. These settings reach only the child process.
		foreach (var (setting, text) in new[] { ("FIREBASE_DATABASE", database), ("FACEBOOK_ACCOUNT", account), ("UNITY_PLAYERPREFS", prefs) }) {
			start.Environment [setting] = Path.Combine (dir, setting);
			if (text != null) {
				File.WriteAllText (Path.Combine (dir, setting), text);
			}
		}
		using Process example = Process.Start (start);
		// Reads all output before waiting, so the child never stalls on a full output pipe.
		string output = example.StandardOutput.ReadToEnd ();
		example.WaitForExit ();
		return (output, dir);
	}

	static string Node (string dir, string id){
		return JsonNode.Parse (File.ReadAllText (Path.Combine (dir, "FIREBASE_DATABASE"))) ["players"] [id].ToJsonString ();
	}

	[Fact]
	public void StartKeepsOneDatabaseManagerAndStartsFacebook (){
		new GameObject ("First").AddComponent<DatabaseManager> ();
		DatabaseManager kept = DatabaseManager.sharedInstance;
		new GameObject ("Second").AddComponent<DatabaseManager> ();
		Assert.Same (kept, DatabaseManager.sharedInstance);
		Assert.Null (GameObject.Find ("Second"));
		new GameObject ("FBHolder").AddComponent<FBHolder> ();
		Assert.True (FB.IsInitialized);
	}

	[Fact]
	public void LoginDisablesPlayUntilTheSearchHasSaved (){
		// newPlayer runs the example once, on first use, and every test that reads it shares that
		// run's output and folder.
		var (output, dir) = newPlayer.Value;
		Assert.Contains ("Signing in: Play enabled False, loading text shown True", output);
		Assert.Contains ("\nPlay enabled True", output);
		Assert.NotNull (Node (dir, "100"));
	}

	[Fact]
	public void LoginWithNoAccountLetsTheButtonBePressedAgain (){
		// With no account file the sign-in answers with an error, and the Facebook button must
		// come back enabled.
		string output = Run (null, null).output;
		Assert.Contains ("Facebook button: Login with Facebook (enabled True)\nPlay enabled True", output);
	}

	[Fact]
	public void NewPlayerIsSavedWithTheLocalLevelsAndTheirPoints (){
		var (output, dir) = newPlayer.Value;
		Assert.Equal ("""{"fbId":"100","easyLevel":5,"hardLevel":3,"advanceLevel":2,"playerLevel":24}""", Node (dir, "100"));
		Assert.Contains ("Level: 24", output);
	}

	[Fact]
	public void EmptyDatabaseGetsANewPlayerAtTheFirstLevels (){
		// A mode with no level reached adds no points.
		string dir = Run (null, Eve, """{"MaxLevel6": 0, "MaxLevel8": 0}""").dir;
		// Easy reads 1 because MaxLevel4 is absent and GetMaxLevel falls back to 1, while hard and
		// advance read the 0s that the file gives.
		Assert.Equal ("""{"fbId":"7","easyLevel":1,"hardLevel":0,"advanceLevel":0,"playerLevel":0}""", Node (dir, "7"));
	}

	[Fact]
	public void ExistingPlayerKeepsTheHigherLevelOfEachMode (){
		// After many others, so the scan takes frames.
		string others = string.Concat (Enumerable.Range (0, 100000).Select (i => $",\"1{i}\":{{\"fbId\":\"1{i}\",\"easyLevel\":1,\"hardLevel\":1,\"advanceLevel\":1,\"playerLevel\":0}}"));
		// Keys such as "10" sort before "7" in ordinal order, so a scan in key order reaches
		// player 7 only after the 100000 others.
		var (output, dir) = Run ($$$"""{"players": {"7": {"fbId": "7", "easyLevel": 9, "hardLevel": 2, "advanceLevel": 4, "playerLevel": 5}{{{others}}}}}""",
			Eve, """{"MaxLevel4": 5, "MaxLevel6": 3, "MaxLevel8": 4}""");
		// Each mode keeps the higher of stored and local: easy max(9, 5) = 9, hard max(2, 3) = 3,
		// advance max(4, 4) = 4.
		Assert.Equal ("""{"fbId":"7","easyLevel":9,"hardLevel":3,"advanceLevel":4,"playerLevel":48}""", Node (dir, "7"));
		// The local easy level is raised to the stored 9 as well.
		Assert.Equal ("""{"MaxLevel4":9,"MaxLevel6":3,"MaxLevel8":4}""", File.ReadAllText (Path.Combine (dir, "UNITY_PLAYERPREFS")));
		Assert.Contains ("Level: 48", output);
	}

	[Fact]
	public void FailedReadLetsPlayThrough (){
		// The database file fails to parse at the first read, so the read task faults, and the
		// menu must still enable Play and go on to the leaderboard.
		Assert.Matches ("Play enabled True(.|\n)*Leaderboard", Run ("not json", Eve).output);
	}

	[Fact]
	public void ProfileIsShownOnTheMenu (){
		// Icon is True because the picture query returns a blank texture and Sprite.Create always
		// gives a sprite.
		Assert.Contains ("Facebook button: LoggedIn as Ann (enabled False)\nPlay enabled True\nLevel: 24\nName: Ann\nIcon: True", newPlayer.Value.output);
	}

	[Fact]
	public void LeaderboardRanksThePlayerAmongFriendsHighestFirst (){
		// Rows come highest level first, and EndsWith checks that no row follows Cid.
		Assert.EndsWith ("Leaderboard (loading text shown False):\nBob 48\nAnn 24\nCid 1\n", newPlayer.Value.output);
	}

	[Fact]
	public async Task DatabaseWritesChangeOnlyWhatTheyName (){
		new GameObject ("DatabaseManager").AddComponent<DatabaseManager> ();
		DatabaseManager database = DatabaseManager.sharedInstance;
		database.CreateNewPlayer (new Player ("u1"), "u1");
		database.WriteEasyLevel ("u1", 2);
		database.WriteHardLevel ("u1", 3);
		database.WriteAdvanceLevel ("u1", 4);
		database.WritePlayerLevel ("u1", 5);
		// u2 has no node yet, so the write makes one that holds only fbId.
		database.WriteFBId ("u2");
		object players = (await Router.Player ().GetValueAsync ()).Value;
		Assert.Equal ("""{"u1":{"fbId":"u1","easyLevel":2,"hardLevel":3,"advanceLevel":4,"playerLevel":5},"u2":{"fbId":"u2"}}""", JsonSerializer.Serialize (players));
	}
}
