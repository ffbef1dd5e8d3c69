// Stand-in for the Unity player: builds the scenes in code and runs the scripts.
using System;
using System.Globalization;
using UnityEngine;

public static class Program {
	public static void Main (string[] args) {
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		string dir = System.IO.Path.Combine (System.IO.Path.GetTempPath (), "race-save");
		for (int i = 0; i + 1 < args.Length; i++)
			if (args[i] == "--save") dir = args[i + 1];
		Host.Reset (dir);
		Scenes.Register ();
		Host.LoadScene ("Logo");
		string line;
		while (!Host.Quit && (line = Console.ReadLine ()) != null) Commands.Run (line);
	}
}
