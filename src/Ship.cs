using UnityEngine;
using System.Collections;

using GameDataModel;

/// <summary>
/// The backpack ship. Its level mirrors the user's backpack level and rises by one whenever a timed
/// upgrade finishes.
/// </summary>
public class Ship : Unit{

	int constructTime;
	int startTime;
	int finishTime;

	bool helpFromQuest;
	Animator animator;
	
	/// <summary>
	/// Use this for initialization.
	/// </summary>
	public override void Start() {
		base.Start();
		// The island is taken from the enclosing Replace, so the ship must sit under a parent that
		// has one.
		replace.unitIsland = transform.parent.GetComponentInParent<Replace>().unitIsland;
		helpFromQuest = false;
		
		replace.oldSortingLayerName = GetComponent<SpriteRenderer>().sortingLayerName;
		
		animator = GetComponent<Animator>();
		
		unitLevel = UserControllerManager.instance.backPackLevel;
		
		RefreshCapacity();
	}
	
	public override bool OnHelp(object param) {
		base.OnHelp(param);
		helpFromQuest = true;
		Clicked ();
		return true;
	}
	
	public override void Clicked() {
		if (WorldManager.instance.IsFriendWorld) {
			return;
		}
		AppManager.instance.EnableDisableCamera(true);
	}
	
	/// <summary>
	/// Start the production of a unit
	/// </summary>
	/// <param name='upgrade'>
	/// Time completedd work
	/// </param>
	/// <param name='crafted'>
	/// Sid units to be constructed
	/// </param>
	public override void StartWork(int upgrade, int crafted, string fId) {
		base.StartWork(upgrade, crafted, fId);
		
		int now = UnixTime.instance.GetNowTime();
		int CraftTime = 0;
		
		finishTime = upgrade;
		
		// upgrade is the absolute finish time in Unix seconds. A time already past means no wait,
		// and Check returns immediately.
		CraftTime = upgrade - now;
		
		if (CraftTime <= 0) {
			CraftTime = 0;
			upgrade = 0;
		} else {
			cantClick = true;
			TopPanelBridge.UIPanel.Refresh();
		}
		
		constructTime = CraftTime;
		
		StartCoroutine("Check");
		
	}
	
	/// <summary>
	/// Check the status production units
	/// </summary>
	private IEnumerator Check() {
		if (constructTime <= 0 && upgrade == 0) {
			yield break;
		}
		// Counts down in one-second ticks. RefreshTime can resync constructTime to the clock after
		// a pause.
		while (constructTime > 0) {
			yield return new WaitForSeconds(1);
			constructTime--;
		}
		Upgrade();
	}
	
	/// <summary>
	/// Recalculation of the time of remaining production
	/// </summary>
	protected override void RefreshTime() {
		int now = UnixTime.instance.GetNowTime();
		constructTime = upgrade - now;
	}
	
	/// <summary>
	/// Production of finished units
	/// </summary>
	protected override void Upgrade () {
		 TopPanelBridge.UIPanel.Refresh();
		
		unitLevel++;
		ExtraInfo = "0";
		
		upgrade = 0;
		crafted = 0;
		
		RefreshCapacity();
	}

	void RefreshCapacity () {

	}

}
