using System;
using System.Collections.Generic;

// A player's node in the database, as JsonUtility writes it.
[Serializable]
public class Player {

	public string fbId;
	public int easyLevel;
	public int hardLevel;
	public int advanceLevel;
	public int playerLevel;

	public Player(string fbId){
		this.fbId = fbId;
	}

	//A node read back from the database, whose numbers arrive as long
	public Player(Dictionary<string, object> node){
		fbId = (string)node ["fbId"];
		easyLevel = Convert.ToInt32 (node ["easyLevel"]);
		hardLevel = Convert.ToInt32 (node ["hardLevel"]);
		advanceLevel = Convert.ToInt32 (node ["advanceLevel"]);
		playerLevel = Convert.ToInt32 (node ["playerLevel"]);
	}

	//One level number, for the ToDictionary methods below
	public Player(int levelNumber){
		easyLevel = hardLevel = advanceLevel = playerLevel = levelNumber;
	}

	public Dictionary<string, object> ToDictionaryEasyLevel(){
		return new Dictionary<string, object> { { "easyLevel", easyLevel } };
	}

	public Dictionary<string, object> ToDictionaryHardLevel(){
		return new Dictionary<string, object> { { "hardLevel", hardLevel } };
	}

	public Dictionary<string, object> ToDictionaryAdvanceLevel(){
		return new Dictionary<string, object> { { "advanceLevel", advanceLevel } };
	}

	public Dictionary<string, object> ToDictionaryPlayerLevel(){
		return new Dictionary<string, object> { { "playerLevel", playerLevel } };
	}

	public Dictionary<string, object> ToDictionaryFB(){
		return new Dictionary<string, object> { { "fbId", fbId } };
	}
}
