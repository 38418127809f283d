// Stand-in for the Unity engine: time, input, preferences, scenes, logging and the WWW download.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine {

	public static class Time {
		/// <summary>The frame's time times timeScale.</summary>
		public static float deltaTime;
		public static float timeScale = 1;
	}

	public enum KeyCode { F, P }

	/// <summary>Buttons, axes, keys and mouse buttons ("mouse0") by name, from state that the host sets.</summary>
	public static class Input {
		internal static readonly Dictionary<string, float> now = new Dictionary<string, float>();
		// A button is down on the first frame after the host pressed it.
		internal static readonly Dictionary<string, int> pressedAt = new Dictionary<string, int>();
		internal static int frame;
		internal static string[] pads = new string[0];
		public static Vector3 mousePosition { get; internal set; }

		internal static float Get (string name) { return now.TryGetValue(name, out float v) ? v : 0; }

		public static bool GetButtonDown (string buttonName) { return Get(buttonName) > 0 && pressedAt.TryGetValue(buttonName, out int f) && f == frame; }
		public static float GetAxis (string axisName) { return Get(axisName); }
		public static float GetAxisRaw (string axisName) { return Get(axisName); }
		public static bool GetKeyDown (KeyCode key) { return GetButtonDown(key.ToString()); }
		public static bool GetMouseButton (int button) { return Get("mouse" + button) > 0; }
		public static string[] GetJoystickNames () { return pads; }
	}

	public static class PlayerPrefs {
		static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

		public static void SetInt (string key, int value) { prefs[key] = value; }
		public static void SetFloat (string key, float value) { prefs[key] = value; }
		public static float GetFloat (string key, float defaultValue = 0) { return prefs.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static bool HasKey (string key) { return prefs.ContainsKey(key); }
	}

	public static class Application {
		public static int loadedLevel { get; internal set; } = -1;
		public static string loadedLevelName { get; internal set; }

		/// <summary>The scene is loaded at the end of the frame.</summary>
		public static void LoadLevel (string name) { Host.pendingScene = name; }
		public static void LoadLevel (int index) { LoadLevel(Host.scenes[index]); }
		public static AsyncOperation LoadLevelAsync (string levelName) { return Host.pendingOp = new AsyncOperation { scene = levelName }; }
		public static void Quit () { Host.quit = true; }
	}

	/// <summary>Loading takes a few frames: progress climbs to 0.9, then the scene is activated.</summary>
	public class AsyncOperation {
		internal string scene;
		public float progress { get; private set; }
		public bool isDone { get; private set; }

		internal void Step () {
			if (progress < 0.9f) {
				progress = Mathf.Min(progress + 0.3f, 0.9f);
			} else {
				isDone = true;
				Host.pendingOp = null;
				Application.LoadLevel(scene);
			}
		}
	}

	public static class Debug {
		public static void Log (object message) { Console.WriteLine(message); }
		public static void LogError (object message) { Console.WriteLine("Error: " + message); }
		/// <summary>Pauses the editor; a built game goes on.</summary>
		public static void Break () { }
	}

	public static class Cursor {
		public static bool visible = true;
	}

	public static class AudioListener {
		public static float volume = 1;
	}

	/// <summary>A real HTTP GET of the URL; HttpClient honours the http_proxy setting.</summary>
	public class WWW {
		internal readonly Task task;
		public string text { get; private set; }
		public string error { get; private set; }

		public WWW (string url) { task = Fetch(url); }

		async Task Fetch (string url) {
			try {
				using (HttpClient client = new HttpClient()) {
					HttpResponseMessage response = await client.GetAsync(url);
					text = await response.Content.ReadAsStringAsync();
					if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			} catch (Exception e) {
				error = e.Message;
			}
		}

		public static string EscapeURL (string s) { return WebUtility.UrlEncode(s); }
	}

	public class MultilineAttribute : Attribute { }
	public class HideInInspector : Attribute { }
}
