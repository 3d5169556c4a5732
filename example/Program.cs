// The host's part of the main menu scene: lays it out as Unity would load it, presses the Facebook
// button, runs frames and prints the menu, then, once signed in, the friends' leaderboard.
// Settings: FIREBASE_DATABASE, FACEBOOK_ACCOUNT and UNITY_PLAYERPREFS name its JSON files.
using System;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

new GameObject ("DatabaseManager").AddComponent<DatabaseManager> ();
new GameObject ("FBFriendInfo").AddComponent<FBFriendInfo> ();
FBHolder holder = new GameObject ("FBHolder").AddComponent<FBHolder> ();
holder.loadingText = new GameObject ("Loading");
holder.loadingText.SetActive (false);
holder.playIcon = new GameObject ("PlayIcon");
holder.playButton = new GameObject ("Play").AddComponent<Button> ();
holder.FBButton = new GameObject ("FBButton").AddComponent<Button> ();
holder.FBText = holder.FBButton.gameObject.AddComponent<Text> ();
Text level = Tagged<Text> ("PlayerLevelText"), name = Tagged<Text> ("FBPlayerName");
Image icon = Tagged<Image> ("FBPlayerIcon");

holder.FBLogin ();
Console.WriteLine ($"Signing in: Play enabled {holder.playButton.interactable}, loading text shown {holder.loadingText.activeSelf}");
Frames.Run (() => holder.playButton.interactable, 600);
Console.WriteLine ($"Facebook button: {holder.FBText.text} (enabled {holder.FBButton.interactable})");
Console.WriteLine ($"Play enabled {holder.playButton.interactable}");
Console.WriteLine ($"Level: {level.text}\nName: {name.text}\nIcon: {icon.sprite != null}");

if (FB.IsLoggedIn) {
	GameObject loadingText = new GameObject ("LoadingText");
	new GameObject ("Leaderboard").AddComponent<FacebookAchievements> ();
	// The rows follow LoadingText going inactive, in the same lookup.
	Frames.Run (() => !loadingText.activeSelf && DatabaseManager.isSearchedFriends, 600);
	Console.WriteLine ($"Leaderboard (loading text shown {loadingText.activeSelf}):");
	GameObject[] names = GameObject.FindGameObjectsWithTag ("FriendName"), levels = GameObject.FindGameObjectsWithTag ("FriendLevel");
	for (int i = 0; i < names.Length; i++) {
		Console.WriteLine (names [i].GetComponent<Text> ().text + " " + levels [i].GetComponent<Text> ().text);
	}
}

static T Tagged<T> (string tag) where T : MonoBehaviour, new (){
	GameObject gameObject = new GameObject (tag);
	gameObject.tag = tag;
	return gameObject.AddComponent<T> ();
}
