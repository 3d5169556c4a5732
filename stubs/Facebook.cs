// Plain stand-in for the Facebook SDK's sign-in service: it signs in the account that the JSON file
// named by FACEBOOK_ACCOUNT describes, {"id": "...", "name": "...", "friends": [{"id": "...",
// "name": "..."}]}, and answers the Graph queries from it. Like the SDK, it answers in a later frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Facebook.Unity {

	public enum HttpMethod { GET }

	public interface IResult {
		string Error { get; }
		IDictionary<string, object> ResultDictionary { get; }
		Texture Texture { get; }
	}

	class Result : IResult {
		public string Error { get; set; }
		public IDictionary<string, object> ResultDictionary { get; set; }
		public Texture Texture { get; set; }
	}

	public static class FB {
		static Dictionary<string, object> account;

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn {
			get { return account != null; }
		}

		public static void Init (){
			IsInitialized = true;
		}

		public static void LogInWithReadPermissions (IEnumerable<string> permissions, Action<IResult> callback){
			string file = Environment.GetEnvironmentVariable ("FACEBOOK_ACCOUNT");
			Result result = new Result ();
			if (File.Exists (file)) {
				account = (Dictionary<string, object>)Json.Parse (File.ReadAllText (file));
			} else {
				result.Error = "No Facebook account: FACEBOOK_ACCOUNT names no file";
			}
			Frames.Start (Answer (callback, result));
		}

		// "/me": id and name; "/me/friends": the friends under "data"; ".../picture": a blank texture.
		public static void API (string query, HttpMethod method, Action<IResult> callback){
			string path = query.Split ('?') [0];
			Result result = new Result ();
			if (path.EndsWith ("/picture")) {
				result.Texture = new Texture ();
			} else if (path == "/me/friends") {
				result.ResultDictionary = new Dictionary<string, object> { { "data", account ["friends"] } };
			} else {
				result.ResultDictionary = account;
			}
			Frames.Start (Answer (callback, result));
		}

		static IEnumerator Answer (Action<IResult> callback, IResult result){
			yield return null;
			callback (result);
		}
	}
}
