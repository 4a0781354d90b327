/*
 * Runs a blocking creature that the player removes by feeding it materials level by level. The
 * cost of each level comes from Devel.Obj[unitLevel], and the first material of that cost is shown
 * in a feed bubble and offered through the hand. Each successful feed, started by a click with the
 * hand or by OnFeed, takes the whole cost, pays the level's treasures and raises the level. The
 * last level destroys the unit and unregisters it from the spawn manager; any other level saves it
 * and refreshes the bubble.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameDataModel;
using UnityEngine;

public class Invader : Unit, IHandCaller, ISpawnable {

	/// <summary>
	/// First material key of the current level's cost; it drives the bubble icon, the hand state
	/// and the OnFeed match.
	/// </summary>
	private int needMaterial;
	private int startTime;
	private int finishTime;
	/// <summary>
	/// Full cost of the current level, rebuilt by each CheckEnough call and reused by
	/// OpenPurchaseWindow.
	/// </summary>
	private Dictionary<int, int> need;
	private Walk walk;
	public bool canWalk;

	private Dictionary<int, int> refBonus = new Dictionary<int, int>();
	private InvaderData unitInfo;
	private FeedSample activeFeedSample;
	public override void Start()
	{
		AddToSpawner();
		base.Start();
		// The number of cost entries sets maxLevel, so feeding ends after the last entry is paid.
		unitInfo = GameData.GetModel<InvaderDataModel>().GetInvader(sid);
		maxLevel = unitInfo.Devel.Obj.Count;
		SetLevelState();
		walk = GetComponent<Walk>();
		if (walk != null)
		{
			walk.walkCenter = replace.positionInGrid;
		}
		if (canWalk)
		{
            StartCoroutine(StartWalk());
		}
	}

    public IEnumerator StartWalk()
    {
        // Waits 10 to 15 seconds, then starts walking only if the unit is not already walking and
        // was not placed from the shop or stock.
        float rndTime = Random.Range(10f, 15f);
        yield return new WaitForSeconds(rndTime);
        if (walk != null && walk.IsWalked == false && replace.fromShopOrStock == false)
        {
            walk.StartWalk();
        }
    }

	private void SetLevelState()
	{
		// Keeps the current bubble when the next level asks for the same first material; only a
		// change of material replaces it.
		if (needMaterial == unitInfo.Devel.Obj[unitLevel].Keys.First()) return;
		
		if (activeFeedSample != null)
		{
			DestroyImmediate(activeFeedSample.gameObject);
			activeFeedSample = null;
		}

		needMaterial = unitInfo.Devel.Obj[unitLevel].Keys.First();
		MarkNeedFeed(false);
	}

	public override bool OnHelp(object param)
	{
		Clicked();
		return base.OnHelp(param);
	}

	public override void Clicked()
	{
		if (WorldManager.instance.IsFriendWorld) return;
		
		if (unitLevel < maxLevel)
		{
			OpenWindow();	
		}
	}

	public override void OpenWindow()
	{
		if (replace != null && replace.isBlocked == false)
		{
			Hand.instance.CreateHand(this, Hand.HandStates.InvaderFeed, needMaterial);
		}
	}


	public void TakeHand(int inSid)
	{

	}

	public override void Action(string paramsString)
	{
		if (unitLevel >= maxLevel)
		{
			return ;	
		}
		// When the stock is short, the purchase window opens for the first missing material
		// instead.
		if (CheckEnough())
		{
			Stock.instance.TakeAll(need);
			ParticleManager.instance.GenerateParticle(ParticleType.LightAir, transform);
            // Treasures are read for the current level before the level is raised below.
            string tmpstr = unitInfo.treasures[unitLevel];
            Dictionary<int, int> outrefBonus = new Dictionary<int, int>();
            List<TreasuresItemVO> newBonus = TreasuresManager.instance.Generate(tmpstr, false, ref outrefBonus);
			TreasuresManager.instance.StartCoroutine(TreasuresManager.instance.InstantiateBonus(newBonus, transform.position, true, 2));

			foreach (var it in newBonus)
			{
				Stock.instance.Add(it.sid, it.count);
			}
			outrefBonus.Clear();

			QuestManager.instance.CheckAction(type, "kill", sid, 1, 0.5f);
			unitLevel++;
			if (unitLevel >= maxLevel)
			{
				WorldManager.instance.DestroyUnit(replace);

				Animator animator = GetComponent<Animator> ();
				if (animator != null) {
					animator.SetTrigger ("Die");
				}

				// The object is destroyed two seconds after the Die trigger is set; the unit is
				// also unregistered from the spawner.
				Destroy (transform.parent.gameObject, 2);

				if (activeFeedSample != null)
				{
					Destroy(activeFeedSample.gameObject);
					activeFeedSample = null;
				}

                Remove();
			}
			else
			{
				// A level below the top is saved, and the bubble is updated for the next level's
				// material.
				WorldManager.instance.UpdateUnit(replace.unitIsland.name, this);
				SetLevelState();
			}
		}
		else
		{
			OpenPurchaseWindow();
		}
	}


	private void MarkNeedFeed(bool product)
	{
		if (activeFeedSample == null)
		{
			GameObject clone = Instantiate(PrefabsManager.instance.feedSample, Vector3.zero,
				Quaternion.identity);

			activeFeedSample = clone.GetComponent<FeedSample>();
			activeFeedSample.tag = "Cloud";

			activeFeedSample.background.GetComponent<SpriteRenderer>().sprite = activeFeedSample.stage[0];

			clone.transform.parent = gameObject.transform;

			SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();

			float screenX = spriteRenderer.sprite.bounds.center.x;
			float screenY = spriteRenderer.sprite.bounds.center.y + 1.1f;

			clone.transform.localPosition = Cloud.getTopOfSprite(gameObject, clone, Cloud.CloudPos.BOTTOMCENTER);
			
			var scale = clone.transform.localScale;
			// The bubble's x-scale takes the sign of the unit's own, so a unit flipped to -1 gives
			// a -1 child and a positive product, and the bubble is not shown mirrored.
			scale.x = Mathf.Abs(scale.x) * Mathf.Sign(transform.localScale.x);
			clone.transform.localScale = scale;

			clone.transform.localEulerAngles = Vector3.zero;
			clone.GetComponent<FeedSample>().sid = needMaterial;
			clone.GetComponent<SpriteRenderer>().sprite = SpriteManager.instance.GetSprite(needMaterial);

			SpriteRenderer[] renders = clone.GetComponentsInChildren<SpriteRenderer>();

			foreach (SpriteRenderer t in renders)
			{
				// Renderers for which Cloud.CheckCloud returns false move to the unit's sorting
				// layer and are drawn 2 orders above it, on top of their own order.
				if (!Cloud.CheckCloud(t))
				{
					t.sortingLayerName = spriteRenderer.sortingLayerName;
					t.sortingOrder = spriteRenderer.sortingOrder + t.sortingOrder + 2;
				}
			}
		}
	}

	private bool CheckEnough()
	{
		DictInt_Int temp = unitInfo.Devel.Obj[unitLevel];
		need = new Dictionary<int, int>();

		foreach (int key in temp.Keys)
		{
			need.Add(key, temp[key]);
		}

		return Stock.instance.CheckMaterial(need);		
	}

	private void OpenPurchaseWindow()
	{
		// Opens a purchase window for the first material the stock lacks and stops there, so one
		// window opens per attempt.
		foreach (KeyValuePair<int, int> item in need)
		{
			if (!Stock.instance.CheckMaterial(item.Key, item.Value))
			{
				WindowManager.instance.helper.OpenPurchaseWindow(item.Key, WindowPriority.Normal, null);
				break;
			}
		}
	}

	
	#region ISpawnable
	public void AddToSpawner()
	{
		SpawnManager.instance.AddUnitToList(this);
	}

	public void Remove()
	{
		SpawnManager.instance.RemoveUnitFromList(this);
	}
	#endregion

	#region ISpawnCaller

	public int GetSid()
	{
		return sid;
	}
	public void SpawnInit() {}
	public void OnHarvest(int inSid){}
	public void OnFeed(int inSid)
	{
		// Feeding only counts when the material matches and the unit is idle or still
		// initializing.
		if (needMaterial == inSid && (unitState == UnitState.None || unitState == UnitState.Initializing))
		{
			Action("Feed");
		}
	}
	public void OnPlant(int inSid){}

	public int takeSid { get { return needMaterial; } }


	#endregion




}
