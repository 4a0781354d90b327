/*
 * Pans the main camera over one second to this trigger, 0.8 units lower, while keeping the
 * camera's z. When invokeOnFinish is set, the finished tween calls OpenWindowTweenEvent, which
 * queues the territory window with this trigger's sid, except in friend worlds.
 */
using UnityEngine;
using System.Collections;

public class IslandZoneTrigger : MonoBehaviour
{
    public int sid;
	private const float DeltaPosY=-0.8f;
	private static GameObject instantiateArrow;

    public void MoveToZone(bool invokeOnFinish)
    {
		Vector3 cameraPosition = Camera.main.transform.localPosition;
		cameraPosition.x = transform.position.x;
		cameraPosition.y = transform.position.y + DeltaPosY;

		if (invokeOnFinish)
		{
			iTween.MoveTo (Camera.main.gameObject, 
				iTween.Hash ("position", cameraPosition, "time", 1f, "oncomplete", "OpenWindowTweenEvent", "oncompletetarget", gameObject));
		}
		else
		{
			iTween.MoveTo (Camera.main.gameObject, 
				iTween.Hash ("position", cameraPosition, "time", 1f));
		}
    }

  

    #region Event Handle

	/// <summary>
	/// iTween finds this method by name through oncomplete, so renaming it breaks the callback.
	/// </summary>
	public void OpenWindowTweenEvent()
	{
		if (WorldManager.instance.IsFriendWorld)
		{
			return;
		}
		
		Hashtable h = new Hashtable ();
		h.Add ("zoneSid", sid);
		WindowManager.instance.AddWindowToQueue (WindowUtility.territoryBlockWindow, WindowPriority.Normal, h);
	}
    #endregion
}
