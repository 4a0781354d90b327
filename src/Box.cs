/*
 * Treasure box unit that is opened by a click and then removed. Clicked works outside a friend's
 * world and only while needCollect is set. It either fires the Open animator trigger, which leaves
 * the collect and the quest report to OpenAnimFinished, or it collects at once and shows the
 * opened sprite. Collect rolls the box's treasure into the stock, spawns bonus pickups, reports
 * the storage quest action and schedules deletion after destroyDelayTime.
 */
using UnityEngine;
using System.Collections;
using GameDataModel;
using System.Collections.Generic;

public class Box : Unit {

	public Sprite[] stage;
	public bool needOpenFromAnim = false;

	private string treasure;
	public float destroyDelayTime = 2;

	private Animator box_animator;

	private float ARROW_OFFSETY = -0.85f;
	public override void Start()
	{
		box_animator = GetComponent<Animator> ();
		needCollect = true;
		_unitDataObj = GameData.GetModel<GameDataModel.BoxDataModels>().GetBox(sid);
	}

	public override void Clicked ()
	{
		if (WorldManager.instance.IsFriendWorld) return ;
		if (needCollect) {
			replace.isStatic = true;
		    // The animated path runs only when an Animator exists and needOpenFromAnim is set.
		    // Otherwise the box opens at once.
		    if(box_animator != null && needOpenFromAnim) OpenBoxAnim();
		    else
		    {
		        Collect(false);
		        QuestManager.instance.CheckAction(type, "open", sid, 1, 0.5f);
		        OpenBoxSprite();
		    } 
        }
	}

    public void OpenAnimFinished()
    {
        Collect(false);
        QuestManager.instance.CheckAction(type, "open", sid, 1, 0.5f);
    }

    private void OpenBoxAnim()
    {
        box_animator.SetTrigger("Open");
    }

    private void OpenBoxSprite()
    {
        // stage needs at least two sprites, because index 1 is shown once the box is open.
        GetComponent<SpriteRenderer>().sprite = stage[1];
    }

	public override bool OnHelp(object param)
	{
		base.OnHelp (param);
		HighlightUtil.HighlightObject(gameObject, true, true, true, true, true);
		return true;
	}

    public override void Collect(bool isConstruct)
    {
        // Cleared before anything else, so later clicks on the same box do nothing.
        needCollect = false;
        BoxData box = GameData.GetModel<BoxDataModels>().GetBox(sid);
        treasure = box.Treasure;
        Dictionary<int, int> resDic = new Dictionary<int, int>();
        List<TreasuresItemVO> compStrings = TreasuresManager.instance.Generate(treasure, false, ref resDic, TreasuresManager.TreasureType.SIMPLE);
        Stock.instance.AddAll(resDic);      
        TreasuresManager.instance.StartCoroutine(TreasuresManager.instance.InstantiateBonus(compStrings, transform.position, true, 2));

        QuestManager.instance.CheckAction(type, "storage", sid, 1, 0.5f);
        StartCoroutine(Destroy());
		WorldManager.instance.UpdateUnit(replace.unitIsland.name, this);
    }

	/// <summary>
	/// Deletion waits destroyDelayTime seconds, 2 by default. Then the unit is freed and deleted
	/// through its Replace component.
	/// </summary>
	private IEnumerator Destroy()
	{
		yield return new WaitForSeconds(destroyDelayTime);
		var replace = GetComponent<Replace>();
		replace.FreeAfterDelete();
		replace.DeleteUnit();
	}
}
