// Stand-in for Unity's SceneManager: scenes are not files here, only the live objects and the unload event.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		public static event UnityAction<Scene> sceneUnloaded;

		// As a single-mode load: every live object is gone.
		public static void LoadScene(string sceneName) => Object.all.Clear();

		/// <summary>
		/// Fires immediately; Unity unloads asynchronously.
		/// </summary>
		public static void UnloadSceneAsync(string sceneName) => sceneUnloaded?.Invoke(new Scene { name = sceneName });
	}
}
