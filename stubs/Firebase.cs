// Small working replacement for the Firebase Realtime Database: one JSON tree kept in the file that
// FIREBASE_DATABASE names (no file: an empty database), written back after each write. It
// contacts no server.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase {

	public class FirebaseApp {
		public static FirebaseApp DefaultInstance { get; } = new FirebaseApp ();
	}
}

namespace Firebase.Unity.Editor {

	public static class FirebaseEditorExtensions {
		// Never contacted: FIREBASE_DATABASE names the database.
		public static void SetEditorDatabaseUrl (this FirebaseApp app, string url){
		}
	}
}

namespace Firebase.Extensions {

	public static class TaskExtension {
		// Calls the continuation on the main thread once the task has ended.
		public static void ContinueWithOnMainThread<T> (this Task<T> task, Action<Task<T>> continuation){
			Frames.Start (WhenDone (task, continuation));
		}

		static IEnumerator WhenDone<T> (Task<T> task, Action<Task<T>> continuation){
			while (!task.IsCompleted) {
				yield return null;
			}
			continuation (task);
		}
	}
}

namespace Firebase.Database {

	public class FirebaseDatabase {
		public static FirebaseDatabase DefaultInstance { get; } = new FirebaseDatabase ();
		public DatabaseReference RootReference { get; } = new DatabaseReference (new string[0]);
	}

	public class DataSnapshot {
		// A node with children: Dictionary<string, object>; a whole number: long; text: string;
		// nothing there: null.
		public object Value { get; }

		internal DataSnapshot (object value){
			Value = value;
		}

		// In key order.
		public IEnumerable<DataSnapshot> Children {
			get {
				var node = Value as Dictionary<string, object> ?? new Dictionary<string, object> ();
				return node.OrderBy (p => p.Key, StringComparer.Ordinal).Select (p => new DataSnapshot (p.Value)).ToList ();
			}
		}
	}

	public class DatabaseReference {
		static readonly string file = Environment.GetEnvironmentVariable ("FIREBASE_DATABASE");
		// Read at first use; every access holds its lock.
		static readonly Lazy<Dictionary<string, object>> root = new Lazy<Dictionary<string, object>> (() =>
			(File.Exists (file) ? Json.Parse (File.ReadAllText (file)) : null) as Dictionary<string, object> ?? new Dictionary<string, object> ());
		readonly string[] path;

		internal DatabaseReference (string[] path){
			this.path = path;
		}

		public DatabaseReference Child (string key){
			return new DatabaseReference (path.Append (key).ToArray ());
		}

		// Replaces the node.
		public Task SetRawJsonValueAsync (string json){
			return Write (new Dictionary<string, object> { { path.Last (), Json.Parse (json) } }, path.Length - 1);
		}

		// Sets only the keys given.
		public Task UpdateChildrenAsync (IDictionary<string, object> update){
			return Write (update, path.Length);
		}

		// The snapshot is taken and handed on off the main thread.
		public Task<DataSnapshot> GetValueAsync (){
			return Task.Run (() => {
				lock (root.Value) {
					object node = root.Value;
					foreach (string key in path) {
						node = (node as Dictionary<string, object>)?.GetValueOrDefault (key);
					}
					return new DataSnapshot (Json.Copy (node));
				}
			});
		}

		// Sets the values under the node that the first depth keys of the path name, making it if need be.
		Task Write (IDictionary<string, object> values, int depth){
			lock (root.Value) {
				var node = root.Value;
				foreach (string key in path.Take (depth)) {
					if (!(node.GetValueOrDefault (key) is Dictionary<string, object> child)) {
						node [key] = child = new Dictionary<string, object> ();
					}
					node = child;
				}
				foreach (var value in values) {
					if (value.Value == null) {
						node.Remove (value.Key);
					} else {
						node [value.Key] = Json.Copy (value.Value);
					}
				}
				if (file != null) {
					File.WriteAllText (file, JsonSerializer.Serialize (root.Value));
				}
			}
			return Task.CompletedTask;
		}
	}
}
