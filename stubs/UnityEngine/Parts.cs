// Stand-in for the Unity engine: sound, camera, mesh and texture parts that only hold their state.
namespace UnityEngine {
	public enum Space { World, Self }

	public class AudioClip : Object {}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		/// <summary>
		/// playOnAwake is only stored here: nothing calls Play when the source is enabled, unlike
		/// Unity.
		/// </summary>
		public bool loop, playOnAwake = true;
		public bool isPlaying { get; private set; }
		public void Play () { isPlaying = true; }
		public void Stop () { isPlaying = false; }
	}

	public class AudioListener : Behaviour {
		public static float volume = 1;
	}

	public class Camera : Behaviour {
		public Color backgroundColor;
		public float fieldOfView = 60;
	}

	public class Mesh : Object {
		public Vector3[] vertices, normals;
		public Vector2[] uv;
		public int[] triangles;
	}

	public class MeshFilter : Component {
		public Mesh mesh;
	}

	public class Renderer : Component {
		public bool enabled = true;
	}

	public class MeshRenderer : Renderer {}

	public class LensFlare : Behaviour {}

	public class Texture : Object {}

	public class Texture2D : Texture {
		public Texture2D (int width, int height) {}
	}
}
