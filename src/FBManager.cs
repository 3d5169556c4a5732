/*
 * Holds the signed-in player's Facebook id, name, picture and friends on one object that is made
 * the first time Instance is read and is kept across scene loads. GetProfile sends three Graph
 * queries at once, and each callback fills only its own fields, so some can be set while others
 * are still empty.
 */
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;

// The Facebook session. The profile and friends arrive some frames after GetProfile asks for them.
public class FBManager : MonoBehaviour {

	private static FBManager instance;

	public bool IsLoggedIn { get; set; }

	public string FBId { get; set; }

	public string ProfileName { get; set; }

	public Sprite ProfilePic { get; set; }

	public List<object> friendList = new List<object> ();

	//Made on first use
	public static FBManager Instance {
		get {
			if (instance == null) {
				instance = new GameObject ("FBManager").AddComponent<FBManager> ();
			}
			return instance;
		}
	}

	void Awake(){
		DontDestroyOnLoad (gameObject);
	}

	public void FBInit(){
		FB.Init ();
	}

	public void GetProfile(){
		FB.API ("/me?fields=id,name", HttpMethod.GET, result => {
			FBId = (string)result.ResultDictionary ["id"];
			ProfileName = (string)result.ResultDictionary ["name"];
		});
		FB.API ("/me/picture?type=square&height=128&width=128", HttpMethod.GET, result => {
			ProfilePic = Sprite.Create (result.Texture);
		});
		FB.API ("/me/friends", HttpMethod.GET, result => {
			// Replaces the list instead of adding to it, so friendList stays empty until this
			// answer comes and a copy taken earlier holds no friends.
			friendList = (List<object>)result.ResultDictionary ["data"];
		});
	}
}
