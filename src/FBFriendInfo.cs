/*
 * Syncs the logged-in Facebook player's progress between the local Settings store and the Firebase
 * player record, then fills tagged UI objects with the profile name, picture and point total.
 * SaveData polls through coroutines, first for a Facebook id and then for DatabaseManager's search
 * flags, and reruns itself each time. When the search ends, it either builds a new record from
 * local progress or merges the two, keeping the higher level for each of the keys 4, 6 and 8. The
 * total is then recomputed from the merged levels and written back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using UnityEngine.UI;

public class FBFriendInfo : MonoBehaviour {

    public static int score;
	// Player Level
	public static int mindLevel;

	private List<Player> playerList = new List<Player>();

	public static FBFriendInfo Instance;
	public Button playButton;
	public GameObject loadingText;
	public GameObject playIcon;
	public GameObject[] buttons;

	void Awake() {
		// Instance is overwritten on every Awake with no check, so FBHolder's login callback
		// reaches the FBFriendInfo that woke last.
		Instance = this;
	}
	//Calls data to write to database
	public void SaveData(){
		if (FBManager.Instance.FBId != null) {
			// Search only starts an asynchronous read, so on a first call isSearched is usually
			// still false and WaitForSearch takes over. The shown code never clears isSearched, so
			// after one read has ended, later calls go straight to the merge.
			DatabaseManager.sharedInstance.Search ();

			if (!DatabaseManager.isSearched) {
				StartCoroutine (WaitForSearch ());
			} else {
				DealWithMenus (FBManager.Instance.IsLoggedIn);
				FindObjectOfType<FBHolder> ().ActiveComponent ();
				//If facebook is not in the database
				if (DatabaseManager.DatabaseId != FBManager.Instance.FBId) {
					
					// DatabaseId equals FBId only when GetPlayers found a matching node, so a
					// missing match lands here.
					string id = FBManager.Instance.FBId;

					//Create new User
					Player player = new Player (id);
					// CreateNewPlayer replaces the whole node; the level writes after it only
					// update their own children, and each is skipped when its local level is 0.
					DatabaseManager.sharedInstance.CreateNewPlayer (player, id);

					//EASY LEVEL
					if (Settings.GetMaxLevel (4) > 0) {
						DatabaseManager.sharedInstance.WriteEasyLevel (id, Settings.GetMaxLevel (4));
					}

					//HARD LEVEL
					if (Settings.GetMaxLevel (6) > 0) {
						DatabaseManager.sharedInstance.WriteHardLevel (id, Settings.GetMaxLevel (6));
					}

					if (Settings.GetMaxLevel (8) > 0) {
						DatabaseManager.sharedInstance.WriteAdvanceLevel (id, Settings.GetMaxLevel (8));
					}
					DatabaseManager.sharedInstance.WritePlayerLevel (id, 0);

					int easygame = Settings.GetMaxLevel (4);
					int hardgame = Settings.GetMaxLevel (6);
					int advancegame = Settings.GetMaxLevel (8);
					// Level 1 adds nothing, and each further level adds 1, 5 or 10. Example: easy
					// 5, hard 3, advance 2 gives 4 + 10 + 10 = 24. A 0, no level reached, adds nothing.
					int TotalPoints = (Math.Max (easygame - 1, 0) + (Math.Max (hardgame - 1, 0) * 5) + (Math.Max (advancegame - 1, 0) * 10));

					DatabaseManager.sharedInstance.WritePlayerLevel (id, TotalPoints);

					GameObject[] playerlevels = GameObject.FindGameObjectsWithTag ("PlayerLevelText");
					foreach (var e in playerlevels) {
						e.GetComponent<Text> ().text = TotalPoints + string.Empty;
					}


				} else {
					//If the player info is already in the database, compare which one is higher
					//Then assign the level of the highest observed from database or in game
					if (DatabaseManager.easyComplete < Settings.GetMaxLevel (4)) {
						// Local is higher, so it is kept and pushed, e.g. stored 3, local 5 writes
						// 5. Otherwise the stored value wins locally with no write, e.g. stored 7,
						// local 5 sets 7.
						Settings.SetMaxLevel (4, Settings.GetMaxLevel (4));
						DatabaseManager.sharedInstance.WriteEasyLevel (FBManager.Instance.FBId, Settings.GetMaxLevel (4));
					} else {
						Settings.SetMaxLevel (4, DatabaseManager.easyComplete);
					}

					if (DatabaseManager.hardComplete < Settings.GetMaxLevel (6)) {
						Settings.SetMaxLevel (6, Settings.GetMaxLevel (6));
						DatabaseManager.sharedInstance.WriteHardLevel (FBManager.Instance.FBId, Settings.GetMaxLevel (6));
					} else {
						Settings.SetMaxLevel (6, DatabaseManager.hardComplete);
					}

					if (DatabaseManager.advanceComplete < Settings.GetMaxLevel (8)) {
						Settings.SetMaxLevel (8, Settings.GetMaxLevel (8));
						DatabaseManager.sharedInstance.WriteAdvanceLevel (FBManager.Instance.FBId, Settings.GetMaxLevel (8));
					} else {
						Settings.SetMaxLevel (8, DatabaseManager.advanceComplete);
					}

					// These are read after the merge, so the total uses the higher level of each
					// pair.
					int easygame = Settings.GetMaxLevel (4);
					int hardgame = Settings.GetMaxLevel (6);
					int advancegame = Settings.GetMaxLevel (8);
					int TotalPoints = (Math.Max (easygame - 1, 0) + (Math.Max (hardgame - 1, 0) * 5) + (Math.Max (advancegame - 1, 0) * 10));
					GameObject[] playerlevels = GameObject.FindGameObjectsWithTag ("PlayerLevelText");
					foreach (var e in playerlevels) {
						e.GetComponent<Text> ().text = TotalPoints + string.Empty;
					}
					DatabaseManager.sharedInstance.WritePlayerLevel (FBManager.Instance.FBId, TotalPoints);

				}
			}
		} else {
			StartCoroutine (WaitForFBID ());
		}
	}

	IEnumerator WaitForSearch(){
		// Polls once per frame until GetPlayers reports success or failure.
		while (!DatabaseManager.isSearched && !DatabaseManager.isNotSearched) {
			yield return null;
		}
		if (DatabaseManager.isNotSearched) {
			// The read failed: nothing is saved, and Play is let through.
			FindObjectOfType<FBHolder> ().ActiveComponent ();
			yield break;
		}
		// The rerun calls Search again, but it finds isSearched set and goes on to write.
		SaveData ();
	}

	//------------SHOW PROFILE NAME AND PICTURE IN ALL SCENES-------------
	//Determines what to do with facebook button and profile name/picture
	public void DealWithMenus(bool isLoggedIn){
		// This runs even when isLoggedIn is false; a null name leaves the label as just "LoggedIn
		// as ".
		FindObjectOfType<FBHolder> ().Fbbutton (false, "LoggedIn as " + FBManager.Instance.ProfileName);
		if (isLoggedIn) {
			if (FBManager.Instance.ProfileName != null) {
				GameObject[] playerNames = GameObject.FindGameObjectsWithTag ("FBPlayerName");
				foreach (var player in playerNames) {
					player.GetComponent<Text> ().text = FBManager.Instance.ProfileName;
				}
			} else {
				// The name and the picture wait separately, and each coroutine reruns this whole
				// method once its value appears.
				StartCoroutine (WaitForProfileName ());
			}

			if (FBManager.Instance.ProfilePic != null) {
				GameObject[] playerPictures = GameObject.FindGameObjectsWithTag ("FBPlayerIcon");
				foreach (var playerPic in playerPictures) {
					Image t = playerPic.GetComponent<Image> ();
					t.sprite = FBManager.Instance.ProfilePic;
				}
			} else {
				StartCoroutine (WaitForProfilePic ());
			}
		}
	}

	//Called by SaveData
	IEnumerator WaitForFBID(){
		while (FBManager.Instance.FBId == null) {
			yield return null;
		}
		SaveData ();
	}

	IEnumerator WaitForProfileName(){
		while(FBManager.Instance.ProfileName == null){
			yield return null;
		}
		DealWithMenus (FBManager.Instance.IsLoggedIn);
	}

	IEnumerator WaitForProfilePic(){
		while (FBManager.Instance.ProfilePic == null) {
			yield return null;
		}
		DealWithMenus (FBManager.Instance.IsLoggedIn);
	}
}
