// Stand-in for the engine: scene loading. Scenes are built in code by the host; a load takes
// place at the end of the frame.
using System;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public int buildIndex { get; }

		internal Scene(int buildIndex)
		{
			this.buildIndex = buildIndex;
		}
	}

	public enum LoadSceneMode { Single }

	public static class SceneManager
	{
		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene() => new Scene(Engine.activeScene);
		public static void LoadScene(int sceneBuildIndex) => Engine.pendingScene = sceneBuildIndex;
		public static void LoadSceneAsync(int sceneBuildIndex) => LoadScene(sceneBuildIndex);

		internal static void Loaded(int index) => sceneLoaded?.Invoke(new Scene(index), LoadSceneMode.Single);
		internal static void Clear() => sceneLoaded = null;
	}
}
