// Plain stand-in for the Unity engine: the scene's objects and components, coroutines, the frames
// that step them, Debug, JsonUtility and PlayerPrefs, with only the members that the game calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Threading;

namespace UnityEngine {

	public class GameObject {
		internal static readonly List<GameObject> scene = new List<GameObject> ();
		readonly List<MonoBehaviour> components = new List<MonoBehaviour> ();
		public string name, tag;
		public bool activeSelf { get; private set; } = true;

		public GameObject (string name){
			this.name = name;
			scene.Add (this);
		}

		public static GameObject Find (string name){
			return Active ().FirstOrDefault (o => o.name == name);
		}

		public static GameObject[] FindGameObjectsWithTag (string tag){
			return Active ().Where (o => o.tag == tag).ToArray ();
		}

		// Like Unity, throws off the main thread.
		internal static GameObject[] Active (){
			if (Frames.main != null && Frames.main != Thread.CurrentThread) {
				throw new InvalidOperationException ("Not the main thread");
			}
			return scene.Where (o => o.activeSelf).ToArray ();
		}

		public void SetActive (bool value){
			activeSelf = value;
		}

		public T GetComponent<T> (){
			return components.OfType<T> ().FirstOrDefault ();
		}

		// Like Unity, calls the new component's Awake.
		public T AddComponent<T> () where T : MonoBehaviour, new (){
			T component = new T { gameObject = this };
			components.Add (component);
			typeof (T).GetMethod ("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke (component, null);
			return component;
		}
	}

	public class MonoBehaviour {
		public GameObject gameObject { get; internal set; }

		public void StartCoroutine (IEnumerator routine){
			Frames.Start (routine);
		}

		public static void Destroy (GameObject gameObject){
			GameObject.scene.Remove (gameObject);
		}

		// No scene is ever unloaded here.
		public static void DontDestroyOnLoad (GameObject gameObject){
		}

		public static T FindObjectOfType<T> (){
			return GameObject.Active ().Select (o => o.GetComponent<T> ()).FirstOrDefault (c => c != null);
		}
	}

	// The engine's player loop on the main thread: each frame steps every running coroutine once,
	// at about 60 frames a second.
	public static class Frames {
		internal static Thread main;
		static readonly List<IEnumerator> running = new List<IEnumerator> ();

		// Like Unity, runs the coroutine at once up to its first yield.
		internal static void Start (IEnumerator routine){
			if (routine.MoveNext ()) {
				running.Add (routine);
			}
		}

		// Runs frames until done () holds, at most the given number of them.
		public static void Run (Func<bool> done, int most){
			main = Thread.CurrentThread;
			for (int frame = 0; frame < most && !done (); frame++) {
				Thread.Sleep (16);
				foreach (IEnumerator routine in running.ToArray ()) {
					if (!routine.MoveNext ()) {
						running.Remove (routine);
					}
				}
			}
		}
	}

	public static class Debug {
		public static void Log (object message){
			Console.WriteLine (message);
		}
	}

	public static class JsonUtility {
		// Like Unity, writes the object's public fields.
		public static string ToJson (object obj){
			return JsonSerializer.Serialize (obj.GetType ().GetFields (BindingFlags.Public | BindingFlags.Instance).ToDictionary (f => f.Name, f => f.GetValue (obj)));
		}
	}

	// Blank placeholders: there is no renderer here.
	public class Texture {
	}

	public class Sprite {
		public static Sprite Create (Texture texture){
			return new Sprite ();
		}
	}

	// Ints kept in the JSON file that UNITY_PLAYERPREFS names, read at first use and written on
	// each change.
	public static class PlayerPrefs {
		static readonly string file = Environment.GetEnvironmentVariable ("UNITY_PLAYERPREFS");
		static Dictionary<string, int> prefs;

		static Dictionary<string, int> Prefs {
			get { return prefs ??= File.Exists (file) ? JsonSerializer.Deserialize<Dictionary<string, int>> (File.ReadAllText (file)) : new Dictionary<string, int> (); }
		}

		public static int GetInt (string key, int defaultValue){
			return Prefs.TryGetValue (key, out int value) ? value : defaultValue;
		}

		public static void SetInt (string key, int value){
			Prefs [key] = value;
			if (file != null) {
				File.WriteAllText (file, JsonSerializer.Serialize (prefs));
			}
		}
	}
}

namespace UnityEngine.UI {

	public class Button : MonoBehaviour {
		public bool interactable = true;
	}

	public class Text : MonoBehaviour {
		public string text;
	}

	public class Image : MonoBehaviour {
		public Sprite sprite;
	}

	public class RawImage : MonoBehaviour {
		public Texture texture;
	}
}
