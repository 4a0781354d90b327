/*
 * Base for UI windows. Opening activates the object, plays a sound, and offsets every child
 * UIPanel's depth from the depths captured on first open. It then raises the static open event,
 * while closing deactivates the object and raises the static close event with the cascade flag.
 * Subclasses override hooks such as Initialization, RefreshTime and ClearObjects, and register
 * spawned objects in objectsToClear for ClearObjects to destroy. Static MakeFly helpers spawn
 * flying reward items on the over-depth layer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Базовый класс окна
/// </summary>
public class Window : MonoBehaviour
{
	public const string GreenButtonSpriteName = "GreenBttn50";
	public const string YellowButtonSpriteName = "YellowBttn50";
	public const string GrayButtonSpriteName = "GrayBttn52";
	public const string RedButtonSpriteName = "RedBttn50";

	/// <summary>
	/// Static, so each subscriber hears about every window, not only one instance.
	/// </summary>
	public static event openWindowEvent OnOpenWindow;

	public delegate void openWindowEvent(Window wnd);

	public static event closeWindowEvent OnCloseWindow;

	public delegate void closeWindowEvent(Window wnd, bool CascadeClose);

	/// <summary>
	/// Тригерится если окно полностью загружено
	/// </summary>
	public static event EventHandler<EventArgs> windowLoadFully;

	[HideInInspector]
	public List<GameObject> objectsToClear;

	public GameObject grid;

	private int windowId;

	public bool isWindowOpened { get; private set; }

	public InterfaceState interfaceState;

	[SerializeField]
	public GameObject Background;

	/// <summary>
	/// Depths captured from child panels, including inactive ones, on the first open.
	/// </summary>
	private Dictionary<UIPanel, int> defaultDepths;

	private int depthModificatior;

	private bool isDefaultDepthGetted;

	/// <summary>
	/// Вызывается при открытии окна
	/// </summary>
	public virtual void OpenWindow(int id, Hashtable contentParams = null)
	{
		if (SoundManager.Instance != null)
		{
			SoundManager.Instance.PlaySingle("WindowOpen");
		}
		
		NGUITools.SetActive(base.gameObject, true);
		isWindowOpened = true;
		windowId = id;

		// Captured only once, so offsets are always applied to the original depths and never
		// accumulate across opens; panels added after the first open are not in the dictionary.
		if (!isDefaultDepthGetted)
		{
			UIPanel[] panels = GetComponentsInChildren<UIPanel>(true);
			defaultDepths = new Dictionary<UIPanel, int>();
			for (int i = 0; i < panels.Length; i++)
			{
				defaultDepths.Add(panels[i], panels[i].depth);
			}

			isDefaultDepthGetted = true;
		}

		foreach (KeyValuePair<UIPanel, int> defaultDepth in defaultDepths)
		{
			// Example: a panel with default depth 10 and modifier 5 gets 15; a later open with
			// modifier 0 returns it to 10.
			defaultDepth.Key.depth = defaultDepth.Value + depthModificatior;
		}

		if (OnOpenWindow != null)
		{
			OnOpenWindow(this);
		}
	}

	public virtual void CloseWindow(bool CascadeClose = false)
	{
		if (SoundManager.Instance != null)
		{
			SoundManager.Instance.PlaySingle("WindowClose");
		}
		
		NGUITools.SetActive(this.gameObject, false);
		isWindowOpened = false;

		if (OnCloseWindow != null)
		{
			OnCloseWindow(this, CascadeClose);
		}
	}

	/// <summary>
	/// Unlike CloseWindow, this does not deactivate the object itself; it starts the fade
	/// controller and raises the close event right away.
	/// </summary>
	protected virtual void CloseWindowWithDelay(bool CascadeClose = false)
	{
		isWindowOpened = false;

		SoundManager.Instance.PlaySingle("WindowClose");
		GetComponentInChildren<UIFadeController>().DisableManualy();

		if (OnCloseWindow != null)
		{
			OnCloseWindow(this, CascadeClose);
		}
	}

	protected virtual void ScaleAnimation(GameObject windowObject)
	{
		// Scale is set to one first so ScaleFrom animates from 0.2 up to full size.
		windowObject.transform.localScale = Vector3.one;
		iTween.ScaleFrom(windowObject, iTween.Hash("scale", new Vector3(0.2f, 0.2f, 0.2f), "time", 0.5f));
	}

	public virtual void ReactOnOtherWindowOpend(Window wnd)
	{
	}

	/// <summary>
	/// Виртуальный метод, вызется после открытия окна, когда данные будут загружены.
	/// </summary>
	protected virtual void Initialization()
	{
	}

	public int WindowId
	{
		get
		{
			return this.windowId;
		}
	}

	protected void WindowLoadFullyEvent()
	{
		// The event is copied to a local before the null check, so an unsubscribe between the
		// check and the call cannot leave it null; event args are passed as null.
		EventHandler<EventArgs> handler = windowLoadFully;
		if (handler != null)
			handler(this, null);
	}

	public void SetDepthModificator(int newDepth)
	{
		// The new offset takes effect only on the next OpenWindow call.
		depthModificatior = newDepth;
	}

	public void CloseWithSound()
	{
		SoundManager.Instance.PlaySingle("Click");
		CloseWindow(false);
	}

	///Refresh data each second
	public virtual void RefreshTime()
	{
	}

	public virtual void Click()
	{
	}

	public virtual void ClearObjects()
	{
		foreach(GameObject go in objectsToClear)
		{
			Destroy(go);
		}
		// The list is emptied after destroying so it holds no destroyed references for the next
		// clear.
		objectsToClear.Clear();
	}

	public virtual IEnumerator GridReposition()
	{
		// Waits half a second, then repositions the UIGrid on the grid field.
		yield return new WaitForSeconds(0.5f);
		grid.GetComponent<UIGrid>().Reposition();
	}

	public static void MakeFly(int sid, Transform parent, float random = 0f)
	{
		Vector3 scale = new Vector3(1.6f, 1.6f, 1.6f);
		OverDepthItems.instance.SetActive(true);
		GameObject item = NGUITools.AddChild(OverDepthItems.instance.gameObject, PrefabsManager.instance.buyedItem);
		item.transform.position = parent.position;
		item.transform.localScale = scale;

		// rnd is drawn from 0 to random and its sign is flipped half the time. Example: random 2,
		// rnd 1.3 flipped to -1.3 rounds to -1, so factor -1 becomes -2.
		float rnd = UnityEngine.Random.Range(0f, random);
		rnd = UnityEngine.Random.Range(0, 2) == 0 ? rnd * -1f : rnd * 1f;
		int factor;

		if (item.transform.position.x < -100)
			factor = 1;
		else factor = -1;

		item.GetComponent<CollectedItem>().sid = sid;
		item.GetComponent<CollectedItem>().achievement = true;
		NGUITools.SetActive(item.GetComponent<CollectedItem>().shine, true);
		var link1 = item.GetComponent<CollectedItem>();
		link1.StartCoroutine(link1.boom(true, Vector3.zero, 1.5f, factor + Mathf.RoundToInt(rnd)));
		OverDepthItems.instance.LastObjectSpawned(item);
	}
	public static void MakeFlyAll(Dictionary<int, int> items, Transform parent, float random = 0f)
	{
		foreach (KeyValuePair<int, int> kp in items)
		{
			// One flying item per key; the dictionary values are not used.
			MakeFly(kp.Key, parent, random);
		}
	}

}
