/*
 * Drives the Facebook login button and the Play controls. Login hides Play behind a loading text,
 * an error or a logged-out result restores it, and success hands off to FBFriendInfo.SaveData.
 */
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using UnityEngine.UI;

public class FBHolder : MonoBehaviour {

	public GameObject loadingText;
	public GameObject playIcon;
	public Button playButton;
	public Button FBButton;
	public Text FBText;

	void Awake(){
		// FBManager.Instance must already exist when any FBHolder wakes.
		FBManager.Instance.FBInit ();
	}

	public void FBLogin(){
		DisableComponent ();
		List<string> permission = new List<string> ();
		permission.Add ("public_profile");
		permission.Add ("user_friends");
		FB.LogInWithReadPermissions (permission, AuthCallBack);
	}

	void AuthCallBack(IResult result){
		if (result.Error != null) {
			Debug.Log (result.Error);
			ActiveComponent ();
			Fbbutton (true, "Login with Facebook");
		} else {
			// Play stays disabled here until SaveData, or its failure path, calls ActiveComponent.
			if (FB.IsLoggedIn) {
				FBManager.Instance.IsLoggedIn = true;

				FBManager.Instance.GetProfile ();
				FBFriendInfo.Instance.SaveData();

			} else {
				Debug.Log ("FB is logged out");
				ActiveComponent ();
				Fbbutton (true, "Login with Facebook");
			}
		}
	}

	public void Fbbutton(bool button, string text){
		FBButton.interactable = button;
		FBText.text = text;
	}

	public void ActiveComponent(){
		loadingText.SetActive (false);
		playIcon.SetActive (true);
		playButton.interactable = true;
	}

	public void DisableComponent(){
		loadingText.SetActive (true);
		playIcon.SetActive (false);
		playButton.interactable = false;
	}
}
