using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Runs the game from the Player's scenes, frame by frame, as a new run of the program would.
static class Play {
	public static StringBuilder Log;
	public static string Save;
	static readonly Dictionary<FieldInfo, object> first = new Dictionary<FieldInfo, object> ();

	// The scripts' statics as a new process has them, read before any test runs.
	[ModuleInitializer]
	internal static void Remember () {
		var types = new List<Type> (typeof (Global).Assembly.GetTypes ()) { typeof (PurchaseManager) };
		foreach (Type t in types)
			if (!t.ContainsGenericParameters)
				foreach (FieldInfo f in t.GetFields (BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsLiteral && !f.IsInitOnly) first[f] = f.GetValue (null);
	}

	// A new run: the scripts' statics as a new process has them, and an empty save folder or the given one.
	public static void Start (string save = null) {
		// Arrays are copied; an object that an initializer made (a list, the billing service) comes new.
		foreach (var (f, v) in first)
			f.SetValue (null, v is Array a ? a.Clone ()
				: v != null && !(v is string) && v.GetType ().GetConstructor (Type.EmptyTypes) != null ? Activator.CreateInstance (v.GetType ()) : v);
		UnityEngine.Random.InitState (1);
		Save = save ?? Directory.CreateTempSubdirectory ("race").FullName;
		Log = new StringBuilder ();
		Host.Output = s => Log.AppendLine (s);
		Host.Reset (Save);
		Scenes.Register ();
		Host.LoadScene ("Logo");
	}

	public static void Wait (float seconds) => Host.Run (seconds);

	// Each key down for one frame, one after the other.
	public static void Key (params KeyCode[] keys) {
		foreach (KeyCode k in keys) {
			Host.Press (k);
			Host.Frame ();
		}
	}

	public static GameObject Find (string name) => GameObject.Find (name);
	public static T Find<T> (string name) where T : Component => GameObject.Find (name).GetComponent<T> ();
	public static string Text (string name) => Find<UILabel> (name).text;
	public static string Show () => Commands.Show ();

	// Logos and loading: the main menu.
	public static void Menu (string save = null) {
		Start (save);
		Wait (6);
		Assert.Equal ("MainMenu", Host.Scene);
	}

	// The carport, with the rookie gift received on a first visit.
	public static void CarPort (string save = null) {
		Menu (save);
		Key (KeyCode.Return);
		Wait (2);
		Assert.Equal ("CarPort", Host.Scene);
		if (Find ("RookiePopupPanel")) Key (KeyCode.Return);
	}

	// Rank 0 from the map choice, after the countdown.
	public static void Race () {
		CarPort ();
		Key (KeyCode.LeftArrow, KeyCode.Return, KeyCode.Return);
		Wait (2);
		Assert.Equal ("Race", Host.Scene);
		Wait (4.2f);
		Assert.False (GameManager.isPaused);
	}

	public static Car Role => GameManager.cars[0];
}
