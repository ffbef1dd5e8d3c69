// Stand-in for the Unity engine: scene loading.
namespace UnityEngine {
	public sealed class AsyncOperation : YieldInstruction {
		internal string scene;
		public bool allowSceneActivation = true;
		public bool isDone { get; internal set; }
	}
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		// At the frame's end; outside a frame at once.
		public static void LoadScene (string sceneName) => Host.Request (sceneName);
		// At the end of the first frame in which allowSceneActivation is true.
		public static AsyncOperation LoadSceneAsync (string sceneName) {
			Host.Check (sceneName);
			var op = new AsyncOperation { scene = sceneName };
			Host.ops.Add (op);
			return op;
		}
	}
}
