using UnityEngine;

// One row of the friends' leaderboard.
public class SortFriendList {

	public string frdname;
	public Texture frdPic;
	public int frdPlayerLevel;
}
