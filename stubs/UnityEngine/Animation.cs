// Stand-in for the Unity engine: an animation clip reduced to its length and its events.
using System.Collections.Generic;

namespace UnityEngine {
	public class Animation : Behaviour {
		public float length;
		public bool playAutomatically;
		readonly List<(float t, System.Action call)> events = new List<(float, System.Action)> ();
		float clock;
		int next;
		public bool isPlaying { get; private set; }

		// Host side: call at `time` seconds into each play. Events of the same time run in the order added.
		public void AddEvent (float time, System.Action call) {
			int i = events.FindIndex (e => e.t > time);
			events.Insert (i < 0 ? events.Count : i, (time, call));
		}

		public void Play () {
			clock = 0;
			next = 0;
			isPlaying = true;
		}

		void OnEnable () {
			if (playAutomatically) Play ();
		}

		void Update () {
			if (!isPlaying) return;
			clock += Time.deltaTime;
			while (next < events.Count && events[next].t <= clock + 1e-4f) events[next++].call ();
			if (clock >= length - 1e-4f) isPlaying = false;
		}
	}
}
