using Firebase.Database;

// Where the players are kept in the database.
public class Router {

	//The reference that holds every player
	public static DatabaseReference Player(){
		return FirebaseDatabase.DefaultInstance.RootReference.Child ("players");
	}

	//One player's node: players/<Facebook id>
	public static DatabaseReference PlayerWithUID(string uid){
		return Player ().Child (uid);
	}
}
