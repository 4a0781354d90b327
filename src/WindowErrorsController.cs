using System;
using System.Collections.Generic;
using UnityEngine;

namespace AssemblyCSharp
{
	/// <summary>
	/// The checks WindowManager runs around its queue, so a missing prefab, a destroyed window or a
	/// window that fails while opening is logged and dropped instead of blocking the queue.
	/// </summary>
	public static class WindowErrorsController
	{
		public static bool IsPrefabNotNull(GameObject prefab)
		{
			if (prefab == null)
			{
				Debug.LogError("WindowManager: no window prefab with this name in windowsPrefabs");
				return false;
			}
			return true;
		}

		/// <summary>
		/// The window component of a newly created window object.
		/// </summary>
		public static Window GetScript(GameObject windowObject)
		{
			Window window = windowObject.GetComponent<Window>();
			if (window == null)
			{
				Debug.LogError("WindowManager: " + windowObject.name + " has no Window component");
			}
			return window;
		}

		public static bool IsWindowCorrect(Window window)
		{
			if (window == null)
			{
				Debug.LogError("WindowManager: the window to queue does not exist");
				return false;
			}
			return true;
		}

		/// <summary>
		/// The queue without the entries whose window was destroyed meanwhile.
		/// </summary>
		public static List<WindowQueueObject> CheckWindowsQueue(List<WindowQueueObject> windowsQueue)
		{
			return windowsQueue.FindAll(CanReact);
		}

		/// <summary>
		/// Whether a queued entry still has its window.
		/// </summary>
		public static bool CanReact(WindowQueueObject windowObject)
		{
			return windowObject != null && windowObject.Window != null;
		}

		public static bool CanOpenWindow(WindowQueueObject windowObject)
		{
			if (!CanReact(windowObject))
			{
				Debug.LogError("WindowManager: the window at the front of the queue was destroyed");
				return false;
			}
			return true;
		}

		/// <summary>
		/// The front entry opens when it has just been put in front, or when no window is open (one closed
		/// and still sliding out, as the quest window does, is not).
		/// </summary>
		public static bool NeedOpenWindow(Dictionary<string, Window> windowsInstances, bool windowIsOnFirst)
		{
			if (windowIsOnFirst)
			{
				return true;
			}

			foreach (Window window in windowsInstances.Values)
			{
				if (window != null && window.gameObject.activeSelf && window.isWindowOpened)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Opens the entry's window; one that throws is logged and taken out of the queue.
		/// </summary>
		public static void SafeOpenWindow(WindowQueueObject windowObject)
		{
			try
			{
				windowObject.Window.OpenWindow(windowObject.Id, windowObject.ContentParams);
			}
			catch (Exception e)
			{
				Debug.LogError("WindowManager: " + windowObject.Name + " failed to open");
				Debug.LogException(e);
				// Hidden again, or the queue would take it for a window on screen.
				NGUITools.SetActive(windowObject.Window.gameObject, false);
				WindowManager.instance.RemoveWindowFromQueue(windowObject.Id);
			}
		}
	}
}
