using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

// The friends' leaderboard screen: the player and the friends, a row each.
public class FacebookAchievements : MonoBehaviour {

	public static FacebookAchievements Instance;

	public static Text FriendNameText;
	public static RawImage FriendImage;
	public static Text FriendLevelText;

	void Awake(){
		Instance = this;
		StartCoroutine (SearchFriends ());
	}

	//Looks up the player, then each friend. GetFriends' list takes one lookup at a time, so each
	//waits for the one before it.
	IEnumerator SearchFriends(){
		List<object> people = new List<object> (FBManager.Instance.friendList);
		people.Insert (0, new Dictionary<string, object> { { "id", FBManager.Instance.FBId }, { "name", FBManager.Instance.ProfileName } });
		foreach (Dictionary<string, object> person in people) {
			DatabaseManager.isSearchedFriends = false;
			FB.API ("/" + person ["id"] + "/picture", HttpMethod.GET, result => {
				DatabaseManager.sharedInstance.GetFriends ((string)person ["id"], (string)person ["name"], result.Texture);
			});
			while (!DatabaseManager.isSearchedFriends) {
				yield return null;
			}
		}
	}

	//Points the row texts and picture at a new row, below the ones before it
	public void GetFBFriends(){
		FriendNameText = Row<Text> ("FriendName");
		FriendImage = Row<RawImage> ("FriendImage");
		FriendLevelText = Row<Text> ("FriendLevel");
	}

	T Row<T>(string tag) where T : MonoBehaviour, new (){
		GameObject cell = new GameObject (tag);
		cell.tag = tag;
		return cell.AddComponent<T> ();
	}
}
