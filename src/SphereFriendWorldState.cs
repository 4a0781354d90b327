/*
 * Handles a sphere click in a friend's world. Without a guest action it opens the purchase window
 * for sid 180. Otherwise it rolls the treasure, credits it to stock, shows it as a bonus item on
 * the sphere, and spends one guest action.
 */
using UnityEngine;

public class SphereFriendWorldState : SphereState
{
	string _treasure;
	
	GameObject _sphereGO;
	
	public SphereFriendWorldState(Sphere sphere, string treasure, GameObject sphereGO) : base(sphere)
	{
		_treasure = treasure;
		_sphereGO = sphereGO;
	}
	
	public override void Click()
	{
		var enoughtEnergy = Stock.instance.CheckGuestAction();
        if (!enoughtEnergy)
        {
            WindowManager.instance.helper.OpenPurchaseWindow(180, WindowPriority.Normal);
			return;
		}
		
		var reward = new System.Collections.Generic.Dictionary <int, int>();
		TreasuresManager.instance.Generate(_treasure, true, ref reward, TreasuresManager.TreasureType.SIMPLE);
		Stock.instance.AddAll (reward);
		
		MakeRewardVisulaEffect (reward);
		
		Stock.instance.MakeGuestAction();
	}
	

	
	void MakeRewardVisulaEffect (System.Collections.Generic.Dictionary <int, int> reward)
	{
		var bonusform = NGUITools.AddChild(_sphereGO, PrefabsManager.instance.bonusItem).GetComponent <BonusItem>();
		bonusform.SetPos(_sphereGO);
		bonusform.MakeBonus(reward);
	}
	
}
