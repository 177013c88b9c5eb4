// Stand-in for the Unity engine's sound, effects, rendering and camera components: they keep
// their state and values, and make no sound or picture.
namespace UnityEngine {
	public class AudioSource : Behaviour {
		bool paused;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; paused = false; }
		public void Stop() { isPlaying = false; paused = false; }
		public void Pause() { if(isPlaying) { isPlaying = false; paused = true; } }
		public void UnPause() { if(paused) { isPlaying = true; paused = false; } }
	}

	/// <summary>A looping system plays until stopped; another stops by itself after duration.</summary>
	public class ParticleSystem : Component {
		public bool playOnAwake;
		public bool loop = true;
		public float duration = 1;
		bool playing;
		double startTime;
		void Awake() { if(playOnAwake) Play(); }
		public void Play() { playing = true; startTime = Time.time; }
		public void Stop() => playing = false;
		public bool isPlaying => playing && (loop || Time.time < startTime + duration);
		public bool isStopped => !isPlaying;
	}

	public class Texture : Object { }
	public class Sprite : Object { }
	public class Material : Object {
		public Texture mainTexture;
	}

	public class MeshRenderer : Component {
		public bool enabled = true;
		public Material material;
	}

	public class Light : Behaviour {
		public float intensity = 1;
	}

	public enum RenderingPath { UsePlayerSettings }

	public class Camera : Behaviour {
		public Rect rect = new Rect(0, 0, 1, 1);
		public float fieldOfView = 60;
		public RenderingPath renderingPath;
		public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>() is Camera c && c.enabled ? c : null;
	}
}
