using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Firebase.Database;
using Firebase.Extensions;
using Firebase.Unity.Editor;
using Firebase;
using UnityEngine.UI;
using Facebook.Unity;

/// <summary>
/// Persistent singleton. It keeps the signed-in player's last read results in static fields, which
/// other scripts poll.
/// </summary>
public class DatabaseManager : MonoBehaviour {
	
	private List<SortFriendList> list = new List<SortFriendList>();
	private List<Player> playerList = new List<Player>();

	public static string DatabaseId;
	
	// Instance of this script
	public static DatabaseManager sharedInstance = null;

	public static int playerLevel { get; set; }

	public static bool isSearched, isNotSearched;

	public static bool isSearchedFriends;

	public static bool isSearchedAbility;

	public  static int friendplayerLevel { get; set; }

	public static int friendplayergameplayed { get; set; }

	public static int easyComplete { get; set; }

	public static int hardComplete { get; set; }
          
	public static int advanceComplete { get; set; }

	void Awake(){
		// if instance is null, instance is this script
		//make sure that if instance already exists then destroy the game object
		if (sharedInstance == null) {
			sharedInstance = this;
		} else if (sharedInstance != this) {
			// A second copy that arrives with a new scene is destroyed, so the first instance
			// keeps the shared state.
			Destroy (gameObject);
		}
		//this will make sure that this game object will not be destoryed through reload of game scene
		DontDestroyOnLoad (gameObject);

		// Set up the Editor before calling into the realtime database.
		FirebaseEditorExtensions.SetEditorDatabaseUrl(FirebaseApp.DefaultInstance, "https://YOUR-FIREBASE-PROJECT.firebaseio.com/");
	}

	//CREATE NEW PLAYER OBJECT
	public void CreateNewPlayer(Player player, string uid){
		string json = JsonUtility.ToJson (player);
		// SetRawJsonValueAsync replaces the whole node under the uid. None of these writes are
		// awaited.
		Router.PlayerWithUID (uid).SetRawJsonValueAsync (json);
	}

	//WRITE easy COMPLETE TO JSON DOCUMENT
	public void WriteEasyLevel(string userId, int levelNumber){
		Player player = new Player (levelNumber);

		Dictionary<string, object> easyUpdate = player.ToDictionaryEasyLevel ();

		// UpdateChildrenAsync changes only the keys in the dictionary and leaves the node's other
		// fields as they are.
		Router.PlayerWithUID (userId).UpdateChildrenAsync (easyUpdate);

	}

	//WRITE HARD COMPLETE TO JSON DOCUMENT
	public void WriteHardLevel(string userId, int levelNumber){
		Player player = new Player (levelNumber);

		Dictionary<string, object> hardUpdate = player.ToDictionaryHardLevel ();

		Router.PlayerWithUID (userId).UpdateChildrenAsync (hardUpdate);

	}

	public void WriteAdvanceLevel(string userId, int levelNumber){
		Player player = new Player (levelNumber);

		Dictionary<string, object> advanceUpdate = player.ToDictionaryAdvanceLevel ();

		Router.PlayerWithUID (userId).UpdateChildrenAsync (advanceUpdate);

	}

	//WRITE PLAYER LEVEL TO JSON DOCUMENT
	public void WritePlayerLevel(string userId, int levelNumber){
		Player player = new Player (levelNumber);

		Dictionary<string, object> playerUpdateLevel = player.ToDictionaryPlayerLevel ();

		Router.PlayerWithUID (userId).UpdateChildrenAsync (playerUpdateLevel);

	}

	//Write Facebook Id to JSON DOCUMENT
	public void WriteFBId(string userId){
		Player player = new Player (userId);

		Dictionary<string, object> playerFBId = player.ToDictionaryFB ();

		Router.PlayerWithUID (userId).UpdateChildrenAsync (playerFBId);
	}

	//CHECK IF FACEBOOK USER EXISTS OR NOT
	public void GetPlayers(){
		// Reads every player node and scans for the one whose fbId matches. The continuation may
		// run off the main thread, so the results go into statics that coroutines poll through
		// isSearched, or isNotSearched when the read fails.
		isNotSearched = false;
		Router.Player ().GetValueAsync ().ContinueWith (task => {
			if (task.IsFaulted) {
				Debug.Log (task.Exception);
				isNotSearched = true;
			} else if (task.IsCompleted) {
				DataSnapshot snapshot = task.Result;	//returns DataSnapshot
				// An empty database still ends the search, and DatabaseId keeps its previous
				// value.
				if (snapshot.Value == null){
					isSearched = true;
				}
				foreach (DataSnapshot d in snapshot.Children) {
					var dictUser = (Dictionary<string, object>)d.Value;
					Player player = new Player (dictUser);
					if (FBManager.Instance.FBId == player.fbId) {
						// DatabaseId is set only on a match. SaveData compares it with FBId to
						// choose between creating a player and merging.
						DatabaseId = player.fbId;
						easyComplete = player.easyLevel;
						playerLevel = player.playerLevel;
						hardComplete = player.hardLevel;
						advanceComplete = player.advanceLevel;
						isSearched = true;
						break;
					}
				}
				// Set after the scan, so the search also ends when no node matches.
				isSearched = true;
			}
		});
	}

	public void GetFriends(string friendId, string friendName, Texture friendPic){
		SortFriendList friend = new SortFriendList();
		Router.Player ().GetValueAsync ().ContinueWithOnMainThread (task => {
			if (task.IsFaulted) {
				Debug.Log (task.Exception);
				isSearchedFriends = true;
			} else if (task.IsCompleted) {

				DataSnapshot snapshot = task.Result;	//returns DataSnapshot
				isSearchedFriends = false;
				foreach(DataSnapshot x in snapshot.Children){
					var user = (Dictionary<string, object>)x.Value;
					Player player = new Player (user);
					if (friendId == player.fbId) {
						friend.frdname = friendName;
						friend.frdPic = friendPic;
						friend.frdPlayerLevel = player.playerLevel;
						list.Add (friend);
					
						// Sorts by level, highest first, because s2 is compared with s1. Levels 3,
						// 12, 7 become 12, 7, 3.
						list.Sort((s1, s2) =>  s2.frdPlayerLevel.CompareTo(s1.frdPlayerLevel));
					
						Debug.Log (FBManager.Instance.friendList.Count + "////" + list.Count);
						// Rows are shown only when the list holds one more entry than friendList.
						// With 3 friends that is the 4th match.
						if (FBManager.Instance.friendList.Count + 1 == list.Count) {
							GameObject.Find ("LoadingText").SetActive (false);
							foreach (SortFriendList i in list) {
								FacebookAchievements.Instance.GetFBFriends ();
								FacebookAchievements.FriendNameText.text = i.frdname;
								FacebookAchievements.FriendImage.texture = i.frdPic;
								FacebookAchievements.FriendLevelText.text = i.frdPlayerLevel + string.Empty;
							}
							// Emptied so a later round of GetFriends calls counts from zero.
							list.Clear ();
						} 
						isSearchedFriends = true;
						break;
					}
					isSearchedFriends = true;
				}
			}
		});
	}

	public void Search(){
		GetPlayers ();
	}

	IEnumerator WaitForFBID(){
		while (FBManager.Instance.FBId == null) {
			yield return null;
		}
		GetPlayers ();
	}

}
