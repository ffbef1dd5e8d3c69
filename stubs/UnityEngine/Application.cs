// Stand-in for the Unity engine: the application, the log, saved preferences, resources and file reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public static class Application {
		public static string dataPath => AppContext.BaseDirectory.TrimEnd ('/', '\\');
		public static string persistentDataPath { get; internal set; } = ".";
		/// <summary>
		/// Unlike Unity, which ends the player, this only sets Host.Quit, which stops Program's
		/// read loop.
		/// </summary>
		public static void Quit () => Host.Quit = true;
	}

	public static class Debug {
		public static void Log (object message) => Host.Output (message?.ToString () ?? "Null");
	}

	// Kept as key=value lines in persistentDataPath/PlayerPrefs.txt.
	public static class PlayerPrefs {
		static Dictionary<string, int> prefs;
		static string from;
		static string File => Path.Combine (Application.persistentDataPath, "PlayerPrefs.txt");
		internal static void Forget () => prefs = null;
		static Dictionary<string, int> Prefs { get {
			if (prefs == null || from != Application.persistentDataPath) {
				from = Application.persistentDataPath;
				prefs = new Dictionary<string, int> ();
				if (System.IO.File.Exists (File))
					foreach (string l in System.IO.File.ReadAllLines (File)) {
						int i = l.IndexOf ('=');
						if (i > 0 && int.TryParse (l.Substring (i + 1), out int v)) prefs[l.Substring (0, i)] = v;
					}
			}
			return prefs;
		} }
		public static int GetInt (string key, int defaultValue = 0) => Prefs.TryGetValue (key, out int v) ? v : defaultValue;
		public static void SetInt (string key, int value) {
			Prefs[key] = value;
			Save ();
		}
		public static void Save () {
			Directory.CreateDirectory (Application.persistentDataPath);
			System.IO.File.WriteAllLines (File, Prefs.Select (p => p.Key + "=" + p.Value));
		}
	}

	public static class Resources {
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object> ();
		public static Object Load (string path) => assets.TryGetValue (path, out Object o) ? o : null;
		public static T Load<T> (string path) where T : Object => Load (path) as T;
		/// <summary>
		/// Does nothing here; Unity frees the asset.
		/// </summary>
		public static void UnloadAsset (Object assetToUnload) {}
	}

	// Reads a local file at once: "jar:file://A!/B" reads A/B, "file://P" reads P.
	public class WWW : IDisposable {
		public byte[] bytes { get; }
		/// <summary>
		/// Always true, since the constructor reads the whole file; Unity's WWW loads in the
		/// background.
		/// </summary>
		public bool isDone => true;
		public WWW (string url) {
			if (url.StartsWith ("jar:file://")) url = url.Substring (11).Replace ("!/", "/");
			else if (url.StartsWith ("file://")) url = url.Substring (7);
			bytes = File.ReadAllBytes (url);
		}
		public void Dispose () {}
	}

	[AttributeUsage (AttributeTargets.Field)]
	public class HideInInspector : Attribute {}

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute {
		internal Type[] types;
		public RequireComponent (params Type[] types) { this.types = types; }
	}
}
