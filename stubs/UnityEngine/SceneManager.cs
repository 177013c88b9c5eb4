// Stand-in for Unity's scene manager: the host hands it the build's scene list, each scene a
// method that lays its objects out; a load happens at the end of the frame, destroying the old
// scene's objects but those kept with DontDestroyOnLoad.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
		static int pending = -1;
		internal static int loaded;

		/// <summary>Host side: the build's scene list, in build order.</summary>
		public static void SetBuildScenes(params (string name, Action build)[] list) {
			scenes.Clear();
			scenes.AddRange(list);
		}

		public static int sceneCountInBuildSettings => scenes.Count;
		public static void LoadSceneAsync(string sceneName) => pending = scenes.FindIndex(s => s.name == sceneName);
		public static void LoadSceneAsync(int sceneBuildIndex) => pending = sceneBuildIndex;

		internal static void Reset() {
			pending = -1;
			loaded = 0;
		}

		internal static void LoadPending() {
			if(pending < 0 || pending >= scenes.Count) return;
			int index = pending;
			pending = -1;
			Engine.Unload();
			loaded = index;
			Engine.Build(scenes[index].build);
		}
	}
}
