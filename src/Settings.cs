using UnityEngine;

// The highest level reached in each mode: 4 (easy), 6 (hard) and 8 (advance).
public class Settings {

	//A mode never played is at level 1, the first level
	public static int GetMaxLevel(int size){
		return PlayerPrefs.GetInt ("MaxLevel" + size, 1);
	}

	public static void SetMaxLevel(int size, int level){
		PlayerPrefs.SetInt ("MaxLevel" + size, level);
	}
}
