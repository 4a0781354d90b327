/*
 * Drives a lamp unit that flies in a straight line between points supplied by LanternSpawner and
 * can be collected by the player. Start loads the lamp data by sid and begins the first move; each
 * move is an iTween on the parent object whose completion calls Respawn, which picks a new route,
 * so the lantern keeps flying. Collecting succeeds when the stock holds the required materials,
 * paying out treasure and respawning; otherwise a purchase window opens for a missing material.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameDataModel;
using UnityEngine;

public class Lantern : Unit
{
    public string treasure;
    private int speed;
    private float delay;
    private GameObject parent;
    private LampData unitInfo;
    private SpriteRenderer spriteRenderer = null;

    public Lantern()
    {	
    }

    public override void Start()
    {
        unitInfo = GameData.GetModel<LampDataModels>().GetLamp(sid);
        parent = gameObject.transform.parent.gameObject;
        spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        Initialization(LanternSpawner.instance.lanternSpeed, LanternSpawner.instance.lanternDelay);
    }

    /// <summary>
    /// The stored delay is set to 0, so the tween begins at once.
    /// </summary>
    public void Initialization(int speed, int delay)
    {
        this.speed = speed;
        this.delay = 0;
        Vector3 startPosition = LanternSpawner.instance.GetPositionToSpawn();
        Vector3 endPosition = LanternSpawner.instance.GetPostionToMove(startPosition);
        StartMove(startPosition, endPosition);
    }

    /// <summary>
    /// A start above y 0 puts both points at z -2, any other start at z 2. The sprite is flipped
    /// when moving right or straight up or down, and left unflipped when moving left.
    /// </summary>
    public void StartMove(Vector3 from, Vector3 to)
    {
        if (from.y > 0)
        {
            from.z = -2;
            to.z = -2;
        }
        else
        {
            from.z = 2;
            to.z = 2;
        }
        parent.transform.localPosition = from;
        if (to.x < from.x)
        {
            spriteRenderer.flipX = false;
        }
        else
        {
            spriteRenderer.flipX = true;
        }
        // The tween moves the parent, not this object; on completion iTween calls Respawn by name
        // on this object, which keeps the route loop going.
        iTween.MoveTo(gameObject.transform.parent.gameObject, iTween.Hash(
        "position", to,
        "speed", speed,
        "easetype", iTween.EaseType.linear,
        "oncomplete", "Respawn",
        "oncompletetarget", gameObject,
        "delay", delay));
    }

    /// <summary>
    /// Expects an OnHelpParameter whose Unit, when set, is a Lantern; any other type makes the
    /// casts throw. Returns false when there is no unit to focus.
    /// </summary>
    public override bool OnHelp(object param)
    {
        OnHelpParameter p = (OnHelpParameter) param;
        if (p.Unit != null)
        {
            Lantern unit = (Lantern) p.Unit;
            RaycastThrow.Instance.pickedUnit = unit.gameObject;
            MonoSingleton<CameraScale>.Instance.cameraControl.MoveToAndFollow(unit.gameObject, 3f);
            return true;
        }
        return false;
    }

    public override void Clicked()
    {
        QuestManager.instance.CheckAction("lamp", "kick", sid, 1, 0.5f);
        Collect(false);
        MonoSingleton<CameraScale>.Instance.cameraControl.MoveToAndFollow(null, 0);
    }

    public override bool IsThisGridIsOpen()
    {
        return true;
    }

    public override void Collect(bool isConstruct)
    {
        // When the stock check fails nothing is charged and the lantern keeps flying on its
        // current route.
        DictInt_Int dict = GameData.GetModel<LampDataModels>().GetLamp(sid).Require;
        if (Stock.instance.CheckMaterial(dict.AsDictionary))
        {
            StatData data = new StatData
            {
                StatType = StatisticType.objects,
                Controller = type,
                Action = "collect",
                Sid = sid.ToString()
            };
            GameServicesManager.instance.ReportLeaderboardScore(LeaderboardType.CatchOwl, 1);
            GameServicesManager.instance.ReportAchievementProgressBySid(AchievementType.CatchCloud, unitInfo.ID);
            // Strips leading and trailing double-quote characters from the treasure string before
            // it reaches the generator.
            treasure = GameData.GetModel<LampDataModels>().GetLamp(sid).Treasure.Trim(Convert.ToChar("\""));
            Dictionary<int, int> boxes = new Dictionary<int, int>();
            // Generate fills boxes through the ref argument; those are added to the stock before
            // the required materials are taken.
            List<TreasuresItemVO> treasuresList = TreasuresManager.instance.Generate(treasure, false, ref boxes);
            Stock.instance.AddAll(boxes);
            Stock.instance.TakeAll(dict.AsDictionary, null);
            TreasuresManager.instance.StartCoroutine(TreasuresManager.instance.InstantiateBonus(treasuresList, this.transform.position, true, 2));

            QuestManager.instance.CheckAction("gift", "light", sid, 1, 0.5f);
            DrawTakeFromStokMatAnimation(dict.AsDictionary);
            // Respawn stops the running tween on the parent first, so a collected lantern restarts
            // from a fresh spawn point instead of finishing its old path.
            Respawn();
        }
        else
        {
            Dictionary<int, int> itemsReqList = Stock.instance.GetNeedMaterialsFromList(dict.AsDictionary);
            // Only the first missing material gets a purchase window.
            int exceptedItem = itemsReqList.Keys.First();
            WindowManager.instance.helper.OpenPurchaseWindow(exceptedItem);
        }
    }

    private void Respawn()
    {
        iTween.Stop(parent);
        Vector3 startPosition = LanternSpawner.instance.GetPositionToSpawn();
        Vector3 endPosition = LanternSpawner.instance.GetPostionToMove(startPosition);
        StartMove(startPosition, endPosition);
    }
    
	/// <summary>
	/// Example: a sprite rect of 200 by 150 gives spriteWidth 1.0 and spriteHeight 1.5, placing
	/// labels at (-0.8, 0.9) relative to this transform. Each requirement gets a label with its
	/// sprite at that same position; a quantity of 1 shows the sprite with empty text, larger ones
	/// show "-N".
	/// </summary>
	private void DrawTakeFromStokMatAnimation(Dictionary<int, int> requireData)
	{
		float spriteWidth = spriteRenderer.sprite.rect.width*0.01f*0.5f;
		float spriteHeight = spriteRenderer.sprite.rect.height*0.01f;

        Vector3 position = new Vector3(-spriteWidth + 0.2f, spriteHeight - 0.6f, 0f);

        foreach (KeyValuePair<int, int> item in requireData)
		{
		    string amount = string.Empty;

		    if (item.Value > 1)
		    {
		        amount = "-" + item.Value;
		    }

            GameObject obj = HUDText.CreateTextUnparent(amount, 32000, position,transform, false);
            HUDText.SetTextParams(obj, Color.white, 0.03f);
			HUDText.AttachSprite(obj, item.Key, Vector2.one * 0.5f);
		}
	    
	}
}
