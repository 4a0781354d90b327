// Stand-in for UnityEngine.SceneManagement (Unity engine module): SceneManager, Scene, LoadSceneMode.
// Scenes are built by code the host registers with EngineLoop.RegisterScene.
using System;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single = 0
	}

	public struct Scene
	{
		internal SceneRegistry.SceneData data;

		internal Scene(SceneRegistry.SceneData data)
		{
			this.data = data;
		}

		public string name
		{
			get { return data != null ? data.name : null; }
		}
	}

	public class SceneManager
	{
		static UnityAction<Scene> unloadedHandlers;

		public static event UnityAction<Scene> sceneUnloaded
		{
			add { unloadedHandlers += value; }
			remove { unloadedHandlers -= value; }
		}

		public static Scene GetActiveScene()
		{
			return new Scene(SceneRegistry.active);
		}

		/// <summary>The switch happens at the end of the current frame, as in Unity.</summary>
		public static void LoadScene(string sceneName)
		{
			SceneRegistry.RequestLoad(sceneName);
		}

		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			SceneRegistry.RequestLoad(sceneName);
		}

		internal static void RaiseSceneUnloaded(SceneRegistry.SceneData scene)
		{
			UnityAction<Scene> handlers = unloadedHandlers;
			if (handlers == null)
				return;
			foreach (UnityAction<Scene> h in handlers.GetInvocationList())
			{
				try
				{
					h(new Scene(scene));
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}

		internal static void ResetEvents()
		{
			unloadedHandlers = null;
		}
	}
}
