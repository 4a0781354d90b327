/*
 * Runs a pinata session between the blade and the pinata controller: the blade's speed check turns
 * the pinata collider on or off, so only fast swipes can hit. Each hit that leaves capacity above
 * zero counts down kickLeft and grants a side reward when it runs out, and the hit that empties
 * capacity ends the game with the final reward. Rewards come from the level's treasure strings, go
 * into stock and are shown as flying items.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PinataGameController : MonoBehaviour
{
	[SerializeField]
	private PinataController pinataContoller;

	[SerializeField]
	private Blade blade;

	private System.Action<bool> onEndGame;
	private System.Action<List<int>> additionalRewadViewAction;

	private const int removeCapacityPerHit = 1;
	int pinataLevel;
	int kickLeft;

	GameDataModel.PinataDataModel pinataData;

	[SerializeField]
	Animator afterBlowAnim;
	private void Awake()
	{
		blade.OnVelocityCheck += PinataColliderSwitch;
	}

	public void Initialization(GameDataModel.PinataDataModel pinataData, int pinataCapacity, int pinataLevel, System.Action<bool> onEndGame)
	{
		this.pinataData = pinataData;
		this.onEndGame = onEndGame;
		this.pinataLevel = pinataLevel;
		pinataContoller.Initialization(pinataCapacity, removeCapacityPerHit, pinataLevel, OnPinataHit);
	}

	void PinataColliderSwitch(bool enable)
	{
		pinataContoller.EnableDisableCollider(enable);
	}

	public void StartPinata()
	{
		kickLeft = GetAdditionalRewardRange();
		blade.IsEnable = true;
		pinataContoller.StartGame();
	}

	public void StopPinata(bool succes)
	{
		blade.IsEnable = false;
		if(succes)
		{
			// The final reward is granted before StopGame blows up the pinata and before onEndGame
			// fires.
			GiveFinalReward();
			afterBlowAnim.SetTrigger("AfterBlowAnim");
		}
		pinataContoller.StopGame(succes);
		
		if (onEndGame != null)
			onEndGame(succes);
	}

	private void OnPinataHit(int capacity)
	{
		if (capacity <= 0)
		{
			// Returning here keeps the finishing hit from also counting toward the side reward.
			StopPinata(true);
			return;
		}
		kickLeft--;
		if (kickLeft <= 0)
		{
			GiveAdditionalReward();
		}
	}
	void GiveAdditionalReward()
	{
		Debug.Log("AdditionalReward");

		string treasures = pinataData.pinataLevels[pinataLevel].additionalTreasure;
		Dictionary<int, int> rewards = new Dictionary<int, int>();

		TreasuresManager.instance.Generate(treasures, false, ref rewards, TreasuresManager.TreasureType.SIMPLE);
		Stock.instance.AddAll(rewards);
		VisualizeReward(rewards);
		// Restarts the countdown, so with additionalRewardHitCount 5 every fifth non-final hit
		// pays out.
		kickLeft = GetAdditionalRewardRange();
	}

	void GiveFinalReward()
	{
		Debug.Log("FinalTreasure");
		string treasures = pinataData.pinataLevels[pinataLevel].finalTreasure;
		Dictionary<int, int> rewards = new Dictionary<int, int>();

		TreasuresManager.instance.Generate(treasures, false, ref rewards, TreasuresManager.TreasureType.SIMPLE);
		Stock.instance.AddAll(rewards);
		VisualizeReward(rewards);
	}

	private void VisualizeReward(Dictionary<int, int> sids)
	{
		foreach (KeyValuePair<int, int> sid in sids)
		{
			// Only keys are used, so each reward id gets one flying item whatever its amount.
			MakeFly(sid.Key);
		}
	}

	private void MakeFly(int rewardId)
	{
		Transform iofs = transform.parent;
		int toInt = 1;
		Vector3 vscale = new Vector3(1.6f, 1.6f, 1.6f);

		var CollectedItemPool = OverDepthItems.instance;

		CollectedItemPool.SetActive(true);

		for (int a = 0; a < toInt; a++)
		{
			GameObject go;
			go = NGUITools.AddChild(CollectedItemPool.gameObject, PrefabsManager.instance.buyedItem);

			go.transform.position = iofs.position;
			go.transform.localScale = vscale;

			int rot1 = UnityEngine.Random.Range(-15, 15);
			// Zero is replaced so the spin passed to boom is never zero.
			if (rot1 == 0)
				rot1 = 1;
			CollectedItem collectedItem = go.GetComponent<CollectedItem>();
			collectedItem.sid = rewardId;
			collectedItem.achievement = true;
			NGUITools.SetActive(collectedItem.shine, true);

			collectedItem.StartCoroutine(collectedItem.boom(true, Vector3.zero, 2.5f, rot1));

			CollectedItemPool.LastObjectSpawned(go);
		}

	}

	int GetAdditionalRewardRange()
	{
		return pinataData.pinataLevels[pinataLevel].additionalRewardHitCount;
	}
}
